/*
 * Emits the ParseElement override for generated list types, which turns a string into an element
 * by calling the element type's constructor with that string. For elementType "Foo" the body is
 * "return new Foo(value);".
 */
namespace Xtee.CodeDom.ClassBuilder.SimpleType
{
    using System.CodeDom;


    internal class ListTypeMethods
    {
		public CodeMemberMethod GetParseOverrideMethod(string elementType)
		{
			CodeMemberMethod codeMemberMethod = new CodeMemberMethod();
            codeMemberMethod.Attributes = MemberAttributes.Public | MemberAttributes.Override;
			codeMemberMethod.Name = "ParseElement";
			codeMemberMethod.ReturnType = new CodeTypeReference(elementType);
			CodeParameterDeclarationExpression paramValue = new CodeParameterDeclarationExpression(typeof(string), "value");
			codeMemberMethod.Parameters.Add(paramValue);
			codeMemberMethod.Statements.Add(new CodeMethodReturnStatement(new CodeObjectCreateExpression(elementType, new CodeSnippetExpression("value"))));
			return codeMemberMethod;
		}
    }
}
