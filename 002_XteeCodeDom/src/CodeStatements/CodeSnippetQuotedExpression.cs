using System.CodeDom;

namespace Xtee.CodeDom.CodeStatements
{
	/// <summary>
	/// The same as CodeSnippetExpression, but wraps it in quotes.
	/// </summary>
	public class CodeSnippetQuotedExpression : CodeSnippetExpression
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeSnippetQuotedExpression"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
        public CodeSnippetQuotedExpression( string value ) : base(string.Concat(@"""", value,@"""") )
		{
		}

        /// <summary>
        /// Prefixes @ to the already quoted value, making a verbatim literal where backslashes are
        /// kept; an embedded quote still ends the literal.
        /// </summary>
        public CodeSnippetQuotedExpression AsVerbatim()
        {
            Value = string.Format("@{0}", Value); 

            return this;
        }
	}
}
