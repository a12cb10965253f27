/*
 * Raised when a serializer cannot be loaded, either by its name alone or with the type it was
 * meant to handle, whose full name then appears in the message.
 */
using System;

namespace Xtee.Core.Exceptions
{
    public class SerializerNotFoundException : Exception
    {
        public SerializerNotFoundException(string serializerType)
            : base("Unable to load Serializer [" + serializerType + "] ")
        {

        }

        public SerializerNotFoundException(Type type, string serializerType)
            : base("Unable to load Serializer [" + serializerType + "] for type [" + type.FullName + "]")
        {

        }
    }
}
