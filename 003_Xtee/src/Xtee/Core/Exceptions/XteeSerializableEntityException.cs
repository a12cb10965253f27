/*
 * Describes an error tied to a serializable entity, suffixing the message with the class's full
 * name and a newline; the second form also keeps the inner exception.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class XteeSerializableEntityException : Exception
    {
        /// <summary>
        /// Must not be null, because both constructors dereference it while composing the message.
        /// </summary>
        private Type clazz;

        public XteeSerializableEntityException(string message, Type clazz) : base(message +  " @  Class : " + clazz.FullName + "." + Environment.NewLine)
        {
            this.clazz = clazz;
        }

        public XteeSerializableEntityException(string message, Type clazz, Exception innerException) : base(message + " @  Class : " + clazz.FullName + "." + Environment.NewLine, innerException)
        {
            this.clazz = clazz;
        }
    }
}
