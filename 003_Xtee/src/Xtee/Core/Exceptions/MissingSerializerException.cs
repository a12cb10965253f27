/*
 * Reports that no serializer is registered for a type. The type can be given as a CLR type, shown
 * by its full name, or as an XML qualified name, shown by its ToString text. Both messages suggest
 * adding the serializers' assembly to the configuration.
 */
using System;
using System.Xml;

namespace Xtee.Core.Exceptions
{
    public class MissingSerializerException : Exception
    {
        public MissingSerializerException(Type type)
            : base(@"Type [" + type.FullName + "] has no Serializer, this can occur if Serializer exists but Assembly is not specified in configuration, " + 
            "try adding assembly name to condiguration where serializers are located.")
        {
        }

        public MissingSerializerException(XmlQualifiedName type)
            : base(@"Type [" + type.ToString() + "] has no Serializer, this can occur if Serializer exists but Assembly is not specified in configuration, " +
            "try adding assembly name to condiguration where serializers are located.")
        {
        }
    }
}
