/*
 * Exception for XML writing that wraps an inner exception. Given only the inner exception, it
 * passes no message text of its own.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class XteeXmlWriterException : Exception
    {
        public XteeXmlWriterException(Exception ex) : base(string.Empty, ex)
        {
        }

        public XteeXmlWriterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
