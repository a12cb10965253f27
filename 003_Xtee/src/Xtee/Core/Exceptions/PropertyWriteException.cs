/*
 * Signals that a property value could not be written out as an XML element; the message names the
 * element and class, ends with a newline, and the second constructor chains the cause.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class PropertyWriteException : Exception
    {
        private Type clazz;

        /// <summary>
        /// A null clazz fails here with NullReferenceException, since FullName is read while
        /// composing the base message.
        /// </summary>
        public PropertyWriteException(string property, Type clazz)
            : base("Unable to write element "+property+" value @ Class : " + clazz.FullName + "." + Environment.NewLine)
        {
            this.clazz = clazz;
        }

        public PropertyWriteException(string property, Type clazz, Exception innerException)
            : base("Unable to write element " + property + " value @ Class : " + clazz.FullName + "." + Environment.NewLine, innerException)
        {
            this.clazz = clazz;
        }
    }
}
