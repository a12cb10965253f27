/*
 * Exception for XML reading whose message always ends with a newline. When it is given only an
 * inner exception, the message is just that newline.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class XteeXmlReaderException : Exception
    {
        public XteeXmlReaderException(Exception ex) : base(string.Empty + Environment.NewLine, ex)
        {
		}

        public XteeXmlReaderException(string message, Exception innerException): base(message + Environment.NewLine, innerException)
        {
        }

        public XteeXmlReaderException(string message)
            : base(message + Environment.NewLine)
        {
        }
    }
}
