/*
 * Parses a bracketed token such as "[Total:N2]" into a data-binding path and an optional format
 * string, then evaluates that path against an object with ASP.NET DataBinder. Text without the
 * surrounding brackets is kept but marked invalid, so the error appears only when Eval is called.
 */
using System;
using System.Web;
using System.Web.UI;

namespace Xtee.Core.Strings
{
    public class FormatExpression : ITextExpression
    {
        public FormatExpression(string expression)
        {
            if (!(expression.StartsWith("[") && expression.EndsWith("]")))
            {
                _invalidExpression = true;
                Expression = expression;
                return;
            }

            var inner = expression.Substring(1, expression.Length - 2);
            // Only the first colon splits the token, so "[Time:HH:mm]" gives Expression "Time" and
            // Format "HH:mm".
            var pos = inner.IndexOf(':');
            if (pos < 0)
            {
                Expression = inner;
            }
            else
            {
                Expression = inner.Substring(0, pos);
                Format = inner.Substring(pos + 1);
            }
        }

        private bool _invalidExpression = false;

        public string Expression { get; private set; }

        public string Format { get; private set; }

        public string Eval(object o)
        {
            if (_invalidExpression)
            {
                throw new FormatException("Invalid expression");
            }

            try
            {
                // A null binding result becomes an empty string, and an HttpException from
                // DataBinder is rethrown as a FormatException.
                return String.IsNullOrEmpty(Format)
                           ? (DataBinder.Eval(o, Expression) ?? string.Empty).ToString()
                           : (DataBinder.Eval(o, Expression, "{0:" + Format + "}") ?? string.Empty).ToString();
            }
            catch (HttpException)
            {
                throw new FormatException();
            }
        }
    }
}
