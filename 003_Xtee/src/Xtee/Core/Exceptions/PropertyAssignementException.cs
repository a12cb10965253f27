/*
 * Signals that a property could not be set from an XML element, naming the element and the target
 * class's full name, and optionally keeping the underlying cause.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class PropertyAssignementException : Exception
    {
        /// <summary>
        /// Both constructors read clazz.FullName while building the message, so a null clazz throws
        /// NullReferenceException before this field is set.
        /// </summary>
        private Type clazz;

        public PropertyAssignementException(string property, Type clazz)
            : base("Unable to assign property value from element " + property + " @ Class : " + clazz.FullName + ".")
        {
            this.clazz = clazz;
        }

        public PropertyAssignementException(string property, Type clazz, Exception innerException)
            : base("Unable to assign property value from element " + property + " @ Class : " + clazz.FullName + ".", innerException)
        {
            this.clazz = clazz;
        }
    }
}
