/*
 * Makes the constructors emitted into generated simple-type classes; each method returns a new
 * public CodeConstructor with exactly one base-constructor argument, and all except the empty one
 * take a single parameter named value. The caller picks which one to use and passes type names as
 * strings.
 */
using System.CodeDom;
using System;
using Xtee.Core.Schema;

namespace Xtee.CodeDom.CodeBuilders.SimpleType
{
	public class ConstructorBuilder
	{
        public CodeConstructor GetStringConstructor()
        {
            var constructor = new CodeConstructor();
            constructor.Attributes = MemberAttributes.Public;
            constructor.Parameters.Add(new CodeParameterDeclarationExpression("System.String", "value"));
            constructor.BaseConstructorArgs.Add(new CodeSnippetExpression("value"));
            return constructor;
        }

        public CodeConstructor GetParseConstructor(MetaInfo.SimpleTypeClassInfo clazz)
        {
            var constructor = new CodeConstructor();
            constructor.Attributes = MemberAttributes.Public;
            constructor.Parameters.Add(new CodeParameterDeclarationExpression(typeof(string), "value"));
            // Compared by short type name only; when the base is the any-simple-type class, the
            // parsed Value is passed as System.IComparable, otherwise as its string form.
            if (clazz.Base.NameInfo.Name == typeof(XsdAnySimpleType).Name)
                constructor.BaseConstructorArgs.Add(new CodeSnippetExpression("(System.IComparable)Parse(value).Value"));
            else
                constructor.BaseConstructorArgs.Add(new CodeSnippetExpression("Parse(value).Value.ToString()"));

            return constructor;
        }

        public CodeConstructor GetEmptyConstructor(string baseNewType)
        {
            var constructor = new CodeConstructor();
            constructor.Attributes = MemberAttributes.Public;
            // Gives the base a default value: an empty string for System.String, an empty array
            // for array types, else a parameterless new; for example System.Int32[] becomes new
            // System.Int32[0].
            if (baseNewType == "System.String")
                constructor.BaseConstructorArgs.Add(new CodeSnippetExpression("string.Empty"));
            else if (baseNewType.Contains("[]"))
                constructor.BaseConstructorArgs.Add(new CodeSnippetExpression("new " + baseNewType.Replace("[]","[0]")));
            else
                constructor.BaseConstructorArgs.Add(new CodeObjectCreateExpression(baseNewType));
            return constructor;
        }

        public CodeConstructor GetParameterizedConstructor(string castTo, string parameterType)
        {
            var constructor = new CodeConstructor();
            constructor.Attributes = MemberAttributes.Public;
            var cast = string.Empty;
            // A null or empty castTo means no cast; castTo System.Decimal gives
            // (System.Decimal)value.
            if (!string.IsNullOrEmpty(castTo))
                cast = "(" + castTo + ")";
            constructor.Parameters.Add(new CodeParameterDeclarationExpression(parameterType, "value"));
            // Only an IComparable cast reads value.Value instead of value itself, so parameterType
            // must then have a Value member.
            if (cast == "(System.IComparable)")
                constructor.BaseConstructorArgs.Add(new CodeSnippetExpression(cast + "value.Value"));
            else
                constructor.BaseConstructorArgs.Add(new CodeSnippetExpression(cast + "value"));


            return constructor;
        } 
	}
}
