/*
 * Generates the two implicit conversion operators of a simple-type wrapper class. One converts
 * from the wrapper to its runtime type by reading Value; the other converts from the runtime type
 * to the wrapper by calling the wrapper's constructor. CodeDOM has no operator member, so each is
 * built as a public static method whose return type text carries "implicit operator T".
 */
using System.CodeDom;
using Xtee.CodeDom.MetaInfo;
using Xtee.CodeDom.Utils;

namespace Xtee.CodeDom.CodeBuilders.SimpleType
{
    public class ImplicitCastMethodBuilder
    {
        /// <summary>
        /// For a non-string runtime type the generated body is only "return value.Value", so a null
        /// wrapper is not handled specially there.
        /// </summary>
        public CodeMemberMethod GetImplicitToRuntimeType(SimpleTypeClassInfo wrapper)
        {
            var codeMemberMethod = new CodeMemberMethod();
            codeMemberMethod.Parameters.Add(new CodeParameterDeclarationExpression(wrapper.NameInfo.Name, "value"));
            // As in the reverse conversion, a null wrapper of a string converts to a null string.
            if (wrapper.RuntimeType == typeof(string))
                codeMemberMethod.Statements.Add(new CodeConditionStatement(
                                                    new CodeSnippetExpression("value==null"),
                                                    new CodeStatement[] { new CodeMethodReturnStatement(new CodeSnippetExpression("null")) }));
            codeMemberMethod.Statements.Add(new CodeMethodReturnStatement(new CodeSnippetExpression("value.Value")));
            // Final keeps the CodeDOM C# generator from emitting the method as virtual, and Static
            // plus Public is what an operator declaration requires.
            codeMemberMethod.Attributes = System.CodeDom.MemberAttributes.Public | System.CodeDom.MemberAttributes.Static | System.CodeDom.MemberAttributes.Final;
            // Uses the runtime type's short Name. For a wrapper around System.Int32 the return
            // type text becomes "implicit operator Int32".
            codeMemberMethod.ReturnType = new CodeTypeReference("implicit operator " + wrapper.RuntimeType.Name);
            return codeMemberMethod;
        }
        /// <summary>
        /// The reverse conversion: the generated body returns new Wrapper(value). For a string
        /// runtime type it returns null for a null input instead of constructing a wrapper.
        /// </summary>
        public CodeMemberMethod GetImplicitToSimpleType(SimpleTypeClassInfo wrapper)
        {
            var codeMemberMethod = new CodeMemberMethod();
            codeMemberMethod.Parameters.Add(new CodeParameterDeclarationExpression(wrapper.RuntimeType, "value"));
            if (wrapper.RuntimeType == typeof(string))
                codeMemberMethod.Statements.Add(new CodeConditionStatement(
                                                    new CodeSnippetExpression("value==null"),
                                                    new CodeStatement[] { new CodeMethodReturnStatement(new CodeSnippetExpression("null")) }));
            codeMemberMethod.Statements.Add(new CodeMethodReturnStatement(new CodeObjectCreateExpression(wrapper.NameInfo.Name, new CodeSnippetExpression("value"))));
            codeMemberMethod.Attributes = System.CodeDom.MemberAttributes.Public | System.CodeDom.MemberAttributes.Static | System.CodeDom.MemberAttributes.Final;
            codeMemberMethod.ReturnType = new CodeTypeReference("implicit operator " + wrapper.NameInfo.Name);
            return codeMemberMethod;
        }

    }
}
