/*
 * Builds the two implicit conversion operators between a simple-type wrapper class and its runtime
 * type. Each is an unnamed public static method whose return type text begins with "implicit
 * operator", so the generated signature reads as a conversion operator.
 */
namespace Xtee.CodeDom.ClassBuilder.SimpleType
{
    using System.CodeDom;
    using Xtee.CodeDom.MetaInfo;

    public class ImplicitCastMethodBuilder
    {
		public CodeMemberMethod GetImplicitToRuntimeType(SimpleTypeClassInfo wrapper)
        {

            return new CodeMemberMethod
                       {
                           Parameters ={new CodeParameterDeclarationExpression(wrapper.NameInfo.Name, "value")},
                           Statements = { new CodeMethodReturnStatement(new CodeSnippetExpression("value.Value")) },
                           Attributes =MemberAttributes.Public | MemberAttributes.Static| MemberAttributes.Final,
						   ReturnType = new CodeTypeReference("implicit operator " + wrapper.RuntimeType.Name)
                       };
        


        }

        public CodeMemberMethod GetImplicitToSimpleType(SimpleTypeClassInfo wrapper)
		{

		    CodeMemberMethod codeMemberMethod = new CodeMemberMethod();
			codeMemberMethod.Parameters.Add(new CodeParameterDeclarationExpression(wrapper.RuntimeType, "value"));
			
		    // Only string runtime types get the null check, which maps a null string to a null
		    // wrapper instead of constructing one. Other runtime types always go through the
		    // wrapper's constructor.
		    if (wrapper.RuntimeType == typeof (string))
				codeMemberMethod.Statements.Add(new CodeConditionStatement(new CodeSnippetExpression("value==null"), new CodeMethodReturnStatement(new CodeSnippetExpression("null"))));

			
			codeMemberMethod.Statements.Add(new CodeMethodReturnStatement(new CodeObjectCreateExpression(wrapper.NameInfo.Name, new CodeSnippetExpression("value"))));
			codeMemberMethod.Attributes = MemberAttributes.Public |
									  MemberAttributes.Static |
									  MemberAttributes.Final;



			codeMemberMethod.ReturnType =new CodeTypeReference("implicit operator " + wrapper.NameInfo.Name);
			return codeMemberMethod;

		}
    }
}
