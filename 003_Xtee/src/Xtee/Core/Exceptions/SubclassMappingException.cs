/*
 * Reports a subclass mapping problem. One constructor appends the class name in brackets to the
 * message; the other passes the message unchanged.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class SubclassMappingException : Exception
    {
        public SubclassMappingException(string clazz, string message): base(message + ". class-> [" + clazz + "].")
        {
        }

        public SubclassMappingException(string message)
            : base(message)
        {
        }

    }
}
