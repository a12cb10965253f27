/*
 * Holds literal text and, on Eval, turns doubled brackets back into single ones, ignoring the
 * object passed in.
 */
namespace Xtee.Core.Strings
{
    public class LiteralFormat : ITextExpression
    {
        public LiteralFormat(string literalText)
        {
            LiteralText = literalText;
        }

        public string LiteralText { get; private set; }

        public string Eval(object o)
        {
            return LiteralText.Replace("[[", "[").Replace("]]", "]");
        }
    }
}
