/*
 * Exception for WSDL model errors. Its message is either a plain string or a composite format
 * filled with one to four string arguments. string.Format throws FormatException if the format
 * uses a placeholder index beyond the arguments supplied, so the format and argument count must
 * agree.
 */
using System;

namespace Xtee.Core.Services.Description
{
    public class ServiceDescriptionException : Exception
    {

        public ServiceDescriptionException(string format, string arg1, string arg2, string arg3, string arg4)
            : base(string.Format(format, arg1, arg2, arg3, arg4))
        {
        }

        public ServiceDescriptionException(string format, string arg1, string arg2, string arg3)
            : base(string.Format(format, arg1, arg2, arg3))
        {
        }

        public ServiceDescriptionException(string format, string arg1, string arg2)
			: base(string.Format(format, arg1, arg2))
		{
		}

        public ServiceDescriptionException(string format, string arg1)
            : base(string.Format(format, arg1))
        {
        }

        public ServiceDescriptionException(string message) : base(message)
        {
        }

    }
}
