using System;
using System.IO;
using System.Text;
using System.Xml;
using Xtee.Core.Mime.Message;

namespace Xtee.Core
{
    /// <summary>
    /// Wraps an XmlWriter for writing SOAP messages and plain XML documents through the
    /// serializers. It binds the prefixes that xsi:nil, xsi:type and SOAP-ENC:arrayType need
    /// itself, so a serializer never depends on an undeclared prefix.
    /// </summary>
    public class XteeXmlWriter : IXteeXmlWriter, IDisposable
    {
        public const string SoapEnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        public const string SoapEncodingNamespace = "http://schemas.xmlsoap.org/soap/encoding/";
        public const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";
        public const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
        public const string XmlnsNamespace = "http://www.w3.org/2000/xmlns/";

        public const string SoapEnvelopePrefix = "SOAP-ENV";
        public const string SoapEncodingPrefix = "SOAP-ENC";
        public const string XsdPrefix = "xsd";
        public const string XsiPrefix = "xsi";

        private readonly XmlWriter writer;
        private int generatedPrefixes;

        public XteeXmlWriter(XmlWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");
            this.writer = writer;
        }

        /// <summary>
        /// UTF-8 without a byte order mark, no XML declaration, no indentation, and the output
        /// stream left open for its owner.
        /// </summary>
        public static XmlWriterSettings CreateDefaultSettings()
        {
            return new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                OmitXmlDeclaration = true,
                Indent = false,
                CloseOutput = false,
                CheckCharacters = true,
                ConformanceLevel = ConformanceLevel.Document
            };
        }

        public static XteeXmlWriter Create(Stream stream)
        {
            return Create(stream, CreateDefaultSettings(), null);
        }

        public static XteeXmlWriter Create(Stream stream, XmlWriterSettings settings, ISoapMessage outputMessage)
        {
            return new XteeXmlWriter(XmlWriter.Create(stream, settings ?? CreateDefaultSettings())) { OutputMessage = outputMessage };
        }

        /// <summary>
        /// The wrapped writer.
        /// </summary>
        public XmlWriter InnerWriter
        {
            get { return writer; }
        }

        public ISoapMessage OutputMessage { get; set; }

        public string LookupPrefix(string namespaze)
        {
            return writer.LookupPrefix(namespaze);
        }

        public void WriteStartElement(string localName)
        {
            writer.WriteStartElement(localName);
        }

        public void WriteStartElement(string prefix, string localName, string ns)
        {
            writer.WriteStartElement(prefix, localName, ns);
        }

        public void WriteEndElement()
        {
            writer.WriteEndElement();
        }

        public void Flush()
        {
            writer.Flush();
        }

        public void Close()
        {
            writer.Close();
        }

        public void Dispose()
        {
            writer.Dispose();
        }

        /// <summary>
        /// Writes xsi:type="p:elementTypeName", p being a prefix bound to elementNamespace (bound
        /// here on the open element when none is in scope).
        /// </summary>
        public void WriteTypeAttribute(string elementNamespace, string elementTypeName)
        {
            writer.WriteAttributeString(XsiPrefix, "type", XsiNamespace, QualifiedValue(elementNamespace, elementTypeName));
        }

        /// <summary>
        /// Writes SOAP-ENC:arrayType="p:elementTypeName[elementCount]".
        /// </summary>
        public void WriteArrayTypeAttribute(string elementTypeName, string elementNamespace, int elementCount)
        {
            var value = QualifiedValue(elementNamespace, elementTypeName) + "[" + elementCount + "]";
            writer.WriteAttributeString(EnsurePrefix(SoapEncodingNamespace, SoapEncodingPrefix), "arrayType", SoapEncodingNamespace, value);
        }

        /// <summary>
        /// A null namespace with a known prefix (xsi, xsd, SOAP-ENV, SOAP-ENC) takes that prefix's
        /// namespace, so xsi:nil is always written in the XML Schema instance namespace.
        /// </summary>
        public void WriteAttributeString(string prefix, string localName, string ns, string value)
        {
            if (ns == null && !string.IsNullOrEmpty(prefix))
            {
                ns = NamespaceOfKnownPrefix(prefix);
            }
            if (ns == XsiNamespace)
            {
                writer.WriteAttributeString(EnsurePrefix(XsiNamespace, XsiPrefix), localName, ns, value);
                return;
            }
            if (string.IsNullOrEmpty(ns) && string.IsNullOrEmpty(prefix))
            {
                writer.WriteAttributeString(localName, value);
                return;
            }
            // An unknown prefix without a namespace is left to the writer to resolve in scope.
            writer.WriteAttributeString(prefix, localName, ns, value);
        }

        public void WriteAttributeString(string localName, string value)
        {
            writer.WriteAttributeString(localName, value);
        }

        public void WriteKehaStart()
        {
            writer.WriteStartElement("keha");
        }

        public void WriteRaw(string text)
        {
            writer.WriteRaw(text);
        }

        public void WriteString(string text)
        {
            writer.WriteString(text);
        }

        public void WriteCDATA(string text)
        {
            writer.WriteCData(text);
        }

        /// <summary>
        /// Writes the XML declaration, unless the settings omit it.
        /// </summary>
        public void WriteDocumentStart()
        {
            writer.WriteStartDocument();
        }

        /// <summary>
        /// Opens SOAP-ENV:Envelope and declares the SOAP-ENV, SOAP-ENC, xsd and xsi prefixes on
        /// it. The caller adds its own declarations (DeclareNamespace) before anything else.
        /// </summary>
        public void WriteEnvelopeStart()
        {
            writer.WriteStartElement(SoapEnvelopePrefix, "Envelope", SoapEnvelopeNamespace);
            DeclareNamespace(SoapEncodingPrefix, SoapEncodingNamespace);
            DeclareNamespace(XsdPrefix, XsdNamespace);
            DeclareNamespace(XsiPrefix, XsiNamespace);
        }

        /// <summary>
        /// Writes xmlns:prefix="ns" on the open element, unless that binding is already in scope.
        /// An empty prefix declares the default namespace.
        /// </summary>
        public void DeclareNamespace(string prefix, string ns)
        {
            if (ns == null) return;
            prefix = prefix ?? string.Empty;
            if (writer.LookupPrefix(ns) == prefix && (prefix.Length > 0 || ns.Length > 0)) return;
            if (prefix.Length == 0)
                writer.WriteAttributeString("xmlns", ns);
            else
                writer.WriteAttributeString("xmlns", prefix, XmlnsNamespace, ns);
        }

        public void WriteElementCData(string localName, string ns, string value)
        {
            writer.WriteStartElement(localName, ns);
            writer.WriteCData(value);
            writer.WriteEndElement();
        }

        public void WriteElementString(string localName, string value)
        {
            writer.WriteElementString(localName, value);
        }

        private string QualifiedValue(string ns, string localName)
        {
            if (string.IsNullOrEmpty(ns))
                return localName;
            return EnsurePrefix(ns, DefaultPrefixOf(ns)) + ":" + localName;
        }

        /// <summary>
        /// A non-empty prefix bound to ns: the one in scope, else the preferred one (or a generated
        /// one when the preferred prefix is taken), declared on the open element.
        /// </summary>
        private string EnsurePrefix(string ns, string preferred)
        {
            var prefix = writer.LookupPrefix(ns);
            if (!string.IsNullOrEmpty(prefix))
                return prefix;
            // A generated prefix is unique within this writer; binding it again lower down for
            // another namespace would still be well-formed.
            prefix = string.IsNullOrEmpty(preferred) ? "q" + (++generatedPrefixes) : preferred;
            writer.WriteAttributeString("xmlns", prefix, XmlnsNamespace, ns);
            return prefix;
        }

        private static string DefaultPrefixOf(string ns)
        {
            return NamespaceOfKnownPrefixReverse(ns);
        }

        private static string NamespaceOfKnownPrefix(string prefix)
        {
            switch (prefix)
            {
                case XsiPrefix: return XsiNamespace;
                case XsdPrefix: return XsdNamespace;
                case SoapEnvelopePrefix: return SoapEnvelopeNamespace;
                case SoapEncodingPrefix: return SoapEncodingNamespace;
                default: return null;
            }
        }

        private static string NamespaceOfKnownPrefixReverse(string ns)
        {
            switch (ns)
            {
                case XsiNamespace: return XsiPrefix;
                case XsdNamespace: return XsdPrefix;
                case SoapEnvelopeNamespace: return SoapEnvelopePrefix;
                case SoapEncodingNamespace: return SoapEncodingPrefix;
                default: return null;
            }
        }
    }
}
