/*
 * Snippet expression that wraps its text in double quotes, emitting it as a string literal without
 * escaping the contents.
 */
using System.CodeDom;

namespace Xtee.CodeDom.Generator
{
    public class CodeSnippetQuotedExpression:CodeSnippetExpression
    {
        public CodeSnippetQuotedExpression(string value):base("\""+value+"\"")
        {

        }
    }
}
