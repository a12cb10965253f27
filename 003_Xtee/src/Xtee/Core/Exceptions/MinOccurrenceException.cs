/*
 * Reports an element that occurs too few times; the message adds a plural "s" only when the
 * minimum exceeds one.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class MinOccurrenceException : Exception
    {
        public MinOccurrenceException(decimal minoccurs, string element)
            : base(string.Format("Element [{1}] has to appear at least : {0} time{2}. ", minoccurs, element, minoccurs > 1.0M ? "s" : "")) { }
    }
}
