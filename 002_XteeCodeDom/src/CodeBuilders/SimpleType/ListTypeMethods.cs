/*
 * Generates the ParseElement override for a list simple type: a public method that takes one
 * item's text and returns new elementType(value), so each list item is parsed by the element
 * type's string constructor.
 */
using System.CodeDom;

namespace Xtee.CodeDom.CodeBuilders.SimpleType
{
    internal class ListTypeMethods
    {
        public CodeMemberMethod GetParseOverrideMethod(string elementType)
        {
            var method = new CodeMemberMethod {Attributes = System.CodeDom.MemberAttributes.Public | System.CodeDom.MemberAttributes.Override};
            method.Name = "ParseElement";
            method.ReturnType = new CodeTypeReference(elementType);
            var p = new CodeParameterDeclarationExpression(typeof(string), "value");
            method.Parameters.Add(p);
            method.Statements.Add(new CodeMethodReturnStatement(new CodeObjectCreateExpression(elementType, new CodeSnippetExpression("value"))));
            return method;
        }
    }
}
