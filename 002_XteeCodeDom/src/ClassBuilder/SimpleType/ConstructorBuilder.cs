/*
 * Builds CodeDom constructors for generated simple-type wrapper classes. Each method returns a
 * public constructor with an empty body that does its work by forwarding a snippet expression to
 * the base constructor. The caller picks the variant: pass a raw string through, parse a string,
 * supply a default value, or pass a typed value with an optional cast.
 */
namespace Xtee.CodeDom.ClassBuilder.SimpleType
{
    using System.CodeDom;
    using Xtee.CodeDom.MetaInfo;
    using Xtee.Core.Schema;

    public class ConstructorBuilder
    {
        public CodeConstructor GetStringConstructor()
        {
            return new CodeConstructor
                       {
                           Attributes = MemberAttributes.Public,
                           Parameters = { new CodeParameterDeclarationExpression("System.String", "value") },
                           BaseConstructorArgs = {new CodeSnippetExpression("value")}
                       };
        }

        public CodeConstructor GetParseConstructor(SimpleTypeClassInfo clazz)
        {

            CodeConstructor result = new CodeConstructor();
            result.Attributes = MemberAttributes.Public;
            result.Parameters.Add(new CodeParameterDeclarationExpression(typeof(string), "value"));
            // The check compares only the short type name, so any base whose name equals
            // XsdAnySimpleType's gets the IComparable cast. Every other base gets the parsed
            // value's ToString() result.
            if (clazz.Base.NameInfo.Name == typeof (XsdAnySimpleType).Name)
                result.BaseConstructorArgs.Add(new CodeSnippetExpression("(System.IComparable)Parse(value).Value"));
            else
                result.BaseConstructorArgs.Add(new CodeSnippetExpression("Parse(value).Value.ToString()"));

            
            return result;
        }

        public CodeConstructor GetEmptyConstructor(string baseNewType)
        {
            CodeConstructor result = new CodeConstructor();
            result.Attributes = MemberAttributes.Public;
			if (baseNewType == "System.String")
                result.BaseConstructorArgs.Add(new CodeSnippetExpression("string.Empty"));

            else if (baseNewType.Contains("[]"))
                result.BaseConstructorArgs.Add(new CodeSnippetExpression("new " + baseNewType.Replace("[]", "[0]")));

            else
				result.BaseConstructorArgs.Add(new CodeObjectCreateExpression(baseNewType));   

            return result;

        }

		public CodeConstructor GetParameterizedConstructor(string castTo, string parameterType)
		{
			CodeConstructor result = new CodeConstructor();
			result.Attributes = MemberAttributes.Public;

		    string cast = string.Empty;
			
			if (!string.IsNullOrEmpty(castTo))
				cast = "(" + castTo + ")";
			
			result.Parameters.Add(new CodeParameterDeclarationExpression(parameterType, "value"));

            // Only the IComparable cast unwraps the argument's Value. With castTo "System.Int32"
            // the base gets "(System.Int32)value", and with no castTo it gets plain "value".
            if (cast == "(System.IComparable)")
                result.BaseConstructorArgs.Add(new CodeSnippetExpression(cast + "value.Value"));

            else
                result.BaseConstructorArgs.Add(new CodeSnippetExpression(cast + "value"));


			return result;


		}
    }
}
