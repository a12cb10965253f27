using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Xtee.Core.Strings
{
    /// <summary>
    /// A format of literal text and "[token]" or "[token:format]" expressions; "[[" and "]]" stand
    /// for literal brackets. Inject evaluates the tokens against an object's properties.
    /// </summary>
    public class TokenFormatter
    {
        private readonly List<ITextExpression> _expressions = new List<ITextExpression>();

        public TokenFormatter(string format)
        {
            var literal = new StringBuilder();
            for (var i = 0; i < format.Length; i++)
            {
                var c = format[i];
                if ((c == '[' || c == ']') && i + 1 < format.Length && format[i + 1] == c)
                {
                    // LiteralFormat turns the pair into one bracket.
                    literal.Append(c, 2);
                    i++;
                }
                else if (c == '[')
                {
                    AddLiteral(literal);
                    // An unclosed expression takes the rest and fails on Eval.
                    var end = format.IndexOf(']', i);
                    end = end < 0 ? format.Length - 1 : end;
                    _expressions.Add(new FormatExpression(format.Substring(i, end - i + 1)));
                    i = end;
                }
                else
                {
                    literal.Append(c);
                }
            }
            AddLiteral(literal);
        }

        /// <summary>
        /// The tokens the format names, such as "year" for "[year:0000]".
        /// </summary>
        public IEnumerable<string> Tokens
        {
            get { return _expressions.OfType<FormatExpression>().Select(x => x.Expression); }
        }

        public string Inject(object o)
        {
            return string.Concat(_expressions.Select(x => x.Eval(o)));
        }

        private void AddLiteral(StringBuilder literal)
        {
            if (literal.Length == 0)
                return;
            _expressions.Add(new LiteralFormat(literal.ToString()));
            literal.Length = 0;
        }
    }
}
