using System.CodeDom;

namespace Xtee.CodeDom.CodeStatements
{
    /// <summary>
    /// Generates a "(xyzType)width" code casting expression.
    /// </summary>
    public class CodeCastingExpression : CodeSnippetExpression
    {

        /// <summary>
        /// Initializes a new instance of the "(xyzType)width" class.
        /// </summary>
        /// <param name="targetType">The target {type} of the cast.</param>
        /// <param name="expression">The expression of the value being cast.</param>
        public CodeCastingExpression (string targetType, string expression)
        {
            // Plain text concatenation, so expression is not parenthesised: casting "a.b" gives
            // "(T)a.b", which casts the whole member access.
            this.Value = string.Format("({0}){1}", targetType, expression);

        }
    }
}
