/*
 * Base for serializable types that gets SerializationMetadata from SerializationMetaRegistry and
 * keeps it in two static hashtables. Every subclass shares both tables: one serves writing and one
 * serves reading, and each is locked on itself during lookup and insertion. Writing keys metadata
 * by the object's runtime type name, while reading keys it by an XML type name paired with the CLR
 * namespace of T. The Read and Write methods are empty virtual hooks for subclasses to override.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;

namespace Xtee.Core.Types
{
    public abstract class AbstractXteeSerializable : IXteeSerializable
    {
        private static readonly Hashtable typeMappingsReadCache = new Hashtable();
        private static readonly Hashtable typeMappingsWriteCache = new Hashtable();

        protected virtual SerializationMetadata GetMetaData(object clazz)
        {
            lock (typeMappingsWriteCache)
            {
                var metaData = typeMappingsWriteCache[clazz.GetType().FullName] as SerializationMetadata;
                if (metaData != null)
                    return metaData;

                return AddToWriteCache(clazz);
            }
        }

        protected virtual SerializationMetadata GetMetaData<T>(IXteeXmlReader reader, string name, string nameSpace)
        {
            lock (typeMappingsReadCache)
            {
                // When the element carries a type attribute, that attribute picks the metadata;
                // otherwise the element name and the namespace passed in by the caller are used.
                var type = reader.GetTypeAttribute();
                if (type != null)
                {
                    var nsUri = reader.NamespaceURI;
                    var xmlType = type;

                    // A prefixed value such as "tns:Person" is cut to "Person" for the cache key,
                    // and on a miss the prefix "tns" is resolved through the reader; an unprefixed
                    // value keeps the element's own namespace.
                    var hasPrefix = type.Contains(":");
                    if (hasPrefix)
                        xmlType = GetLocalName(type);

                    var cachedMetaData = typeMappingsReadCache[GetReadKey<T>(xmlType)] as SerializationMetadata;
                    if (cachedMetaData != null)
                        return cachedMetaData;

                    if (hasPrefix)
                        nsUri = reader.LookupNamespace(GetNamespacePrefix(type));

                    return AddToReadCache<T>(new XmlQualifiedName(xmlType, nsUri));
                }

                var readCache = typeMappingsReadCache[GetReadKey<T>(name)] as SerializationMetadata;
                if (readCache != null)
                    return readCache;

                return AddToReadCache<T>(new XmlQualifiedName(name, nameSpace));
            }
        }

        private SerializationMetadata AddToWriteCache(object clazz)
        {
            var metaData = SerializationMetaRegistry.GetMetaData(clazz);
            typeMappingsWriteCache.Add(clazz.GetType().FullName, metaData);
            return metaData;
        }

        private SerializationMetadata AddToReadCache<T>(XmlQualifiedName qualifiedName)
        {
            Validate(qualifiedName);

            var metaData = SerializationMetaRegistry.GetMetaData(qualifiedName);
            // The key holds the local name and typeof(T).Namespace, not the XML namespace that was
            // just resolved.
            typeMappingsReadCache.Add(GetReadKey<T>(qualifiedName.Name), metaData);
            return metaData;
        }

        private XmlQualifiedName GetReadKey<T>(string name)
        {
            return new XmlQualifiedName(name, typeof(T).Namespace);
        }

        private string GetNamespacePrefix(string typeAttr)
        {
            return typeAttr.Substring(0, typeAttr.IndexOf(":"));
        }

        private string GetLocalName(string typeAttr)
        {
            var xmlName = typeAttr;
            if (typeAttr.Contains(":"))
                xmlName = xmlName.Remove(0, xmlName.IndexOf(":") + 1);

            return xmlName;
        }

        public virtual void ReadXmlAttributes(IXteeXmlReader reader)
        { }

        public virtual void ReadXml(IXteeXmlReader reader)
        { }

        public virtual void WriteXmlAttributes(IXteeXmlWriter writer)
        { }

        public virtual void WriteXml(IXteeXmlWriter writer)
        { }

        /// <summary>
        /// Throws before the registry is consulted when the qualified name is null or when its
        /// local name or namespace is null or empty.
        /// </summary>
        public static void Validate(XmlQualifiedName qualifiedName)
        {
            if (qualifiedName == null)
                throw new ArgumentNullException("qualifiedName");
            if (string.IsNullOrEmpty(qualifiedName.Name))
                throw new ArgumentException("qualifiedName.Name cannot be empty");
            if (string.IsNullOrEmpty(qualifiedName.Namespace))
                throw new ArgumentException("qualifiedName.Namespace cannot be empty");
        }

        /// <summary>
        /// True when the runtime type differs from the schema-declared type, for example an
        /// instance of a derived class placed where its base type is declared.
        /// </summary>
        public bool ShouldWriteTypeAttribute(Type wsdlType, Type runtimeType)
        {
            return wsdlType != runtimeType;
        }

    }
}
