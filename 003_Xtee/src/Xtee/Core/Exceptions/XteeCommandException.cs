/*
 * Reports a failed command by appending the service code and the entity class's full name to the
 * caller's message; a null clazz fails while building that text.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class XteeCommandException : Exception
    {
        private Type clazz;
        private string serviceCode;

        public XteeCommandException(string message, string servicecode, Type clazz)
            : base(message + ". ServiceCode: " + servicecode + ". Entity: " + clazz.FullName + ". ")
        {
            this.Clazz = clazz;
            this.serviceCode = servicecode;
        }

        /// <summary>
        /// Exposes the class given to the constructor, and callers may replace it afterwards; the
        /// service code stays in a private field.
        /// </summary>
        public Type Clazz
        {
            get { return clazz; }
            set { clazz = value; }
        }
    }
}
