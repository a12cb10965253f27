/*
 * Reports a mismatch by formatting the expected element and the value actually found into one
 * message.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class UnExpectedElementException : Exception
    {
        public UnExpectedElementException(string expectedElement, string realValue)
            : base(string.Format("Expected : {0}, but was : {1} ", expectedElement, realValue))
        {
        }

    }
}
