/*
 * Turns objects into XML documents and back, routing each one through the serializer that
 * SerializationMetaRegistry holds for its type or qualified name. Serialize opens an XteeXmlWriter
 * and then writes either a SOAP envelope or a single root element. Deserialize opens an
 * XteeXmlReader and looks at the root element: it builds an envelope, returns the envelope's body,
 * or reads a plain root object. When an envelope is read, its header is first captured into a
 * standalone MemoryStream along with the Envelope's namespace declarations. That stream is parsed
 * into a typed header only after the body, because the operation found in the body picks the
 * header type. The readerSettings field is shared by envelope reading, header parsing and the
 * choice of fault detail serializer, and every helper that touches the header stream rewinds it
 * when done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Xtee.Core.Envelope;
using Xtee.Core.Exceptions;
using Xtee.Core.Mime.Message;
using Xtee.Core.Types;
using IHeader = Xtee.Core.Envelope.Header.IHeader;

namespace Xtee.Core
{
    /// <summary>
    /// Writes and reads SOAP envelopes (ISoapEnvelope) and plain root objects through the
    /// registered serializers (SerializationMetaRegistry).
    /// <para>
    /// An envelope is written as SOAP-ENV:Envelope declaring SOAP-ENV, SOAP-ENC, xsd, xsi, the
    /// target namespace (its Name is the prefix) and the other declarations; then SOAP-ENV:Header
    /// (HeaderStream copied as it is when set, else the header through its serializer) and
    /// SOAP-ENV:Body holding a SOAP Fault (Body is an Envelope.Fault) or the operation element
    /// &lt;prefix:OperationName&gt; with the body serializer's attributes and content.
    /// </para>
    /// <para>
    /// Reading an envelope keeps the header as HeaderStream; the operation element gives
    /// OperationName and TargetNamespace, and the operation registry gives the body and header
    /// types (else the body serializer registered for the element's name, and the old header by
    /// its namespace). A Fault in the body becomes the envelope's Body.
    /// </para>
    /// <para>
    /// A plain root object is written as the root element named by its serializer's XmlType and
    /// read by typeof(T), else by the root's xsi:type or qualified name. Deserialize of a
    /// non-envelope type from an envelope gives its body (a Fault there is thrown as
    /// XteeSoapTechnicalFault).
    /// </para>
    /// </summary>
    public class XteeSerializer : IXteeSerializer
    {
        /// <summary>
        /// SoapEnv is compared with element namespaces while reading, and XmlnsNs marks namespace
        /// declaration attributes, which the reader reports in that namespace.
        /// </summary>
        private const string SoapEnv = XteeXmlWriter.SoapEnvelopeNamespace;
        private const string XmlnsNs = XteeXmlWriter.XmlnsNamespace;
        /// <summary>
        /// Bound to the xrd and id prefixes when an envelope whose header has a client or service
        /// is written.
        /// </summary>
        private const string XRoadNamespace = "http://x-road.eu/xsd/xroad.xsd";
        private const string IdentifiersNamespace = "http://x-road.eu/xsd/identifiers";
        /// <summary>
        /// Namespaces of the first header child that OldHeaderType uses to pick an older header
        /// type when no operation match supplies one.
        /// </summary>
        private const string XteeNamespace = "http://x-tee.riik.ee/xsd/xtee.xsd";
        private const string XRoadEeNamespace = "http://x-road.ee/xsd/x-road.xsd";

        /// <summary>
        /// Shared by Deserialize and ReadHeader; the setter below swaps a null value for fresh
        /// defaults, so this field is never null.
        /// </summary>
        private XteeXmlReaderSettings readerSettings = new XteeXmlReaderSettings(false);

        /// <summary>
        /// Leave out the XML declaration when writing (default false: it is written).
        /// </summary>
        public bool OmitXmlDeclaration { get; set; }

        /// <summary>
        /// Settings of the reader (non-technical faults, the fault detail serializer).
        /// </summary>
        public XteeXmlReaderSettings ReaderSettings
        {
            get { return readerSettings; }
            // A null assignment resets the settings to defaults, which also drops any
            // FaultDetailSerializer set earlier, because that serializer is stored inside the
            // settings object.
            set { readerSettings = value ?? new XteeXmlReaderSettings(false); }
        }

        /// <summary>
        /// Writes and reads the detail of a SOAP Fault; null means the default
        /// FirstTextContentOrUnprocessedtDetailSerializer.
        /// </summary>
        public IFaultDetailSerializer FaultDetailSerializer
        {
            // Stored in readerSettings rather than in a field of its own, so writing and reading
            // both see the same detail serializer.
            get { return readerSettings.FaultDetailSerializer; }
            set { readerSettings.FaultDetailSerializer = value; }
        }

        private IFaultDetailSerializer DetailSerializer
        {
            // Used only on the write path; when none is set, a new default instance is created on
            // every access and nothing is cached.
            get { return readerSettings.FaultDetailSerializer ?? new FirstTextContentOrUnprocessedtDetailSerializer(); }
        }

        #region Serialize

        public void Serialize(Stream stream, object obj)
        {
            // A null message is passed on unchanged to XteeXmlWriter.Create.
            Serialize(stream, obj, null);
        }

        public void Serialize(Stream stream, object obj, ISoapMessage message)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            if (obj == null) throw new ArgumentNullException("obj");

            var settings = XteeXmlWriter.CreateDefaultSettings();
            settings.OmitXmlDeclaration = OmitXmlDeclaration;
            using (var writer = XteeXmlWriter.Create(stream, settings, message))
            {
                // WriteDocumentStart comes first so that the XML declaration, unless omitted,
                // comes before the root. The envelope test is by interface, so any ISoapEnvelope
                // implementation gets SOAP framing.
                writer.WriteDocumentStart();
                var envelope = obj as ISoapEnvelope;
                if (envelope != null)
                    WriteEnvelope(writer, envelope);
                else
                    WriteRoot(writer, obj);
                // Flushed inside the using block so buffered output reaches the stream before the
                // writer is disposed.
                writer.Flush();
            }
        }

        /// <summary>
        /// Writes obj as one root element. The element is named by the registry's TypeQualifiedName
        /// with the fixed prefix tns. xsd and xsi are declared on it so serializers can write
        /// xsi:type values, and then the serializer adds attributes and content.
        /// </summary>
        private void WriteRoot(XteeXmlWriter writer, object obj)
        {
            var metadata = SerializationMetaRegistry.GetMetaData(obj);
            var name = metadata.TypeQualifiedName;
            writer.WriteStartElement("tns", name.Name, name.Namespace);
            writer.DeclareNamespace(XteeXmlWriter.XsdPrefix, XteeXmlWriter.XsdNamespace);
            writer.DeclareNamespace(XteeXmlWriter.XsiPrefix, XteeXmlWriter.XsiNamespace);
            var serializer = metadata.NewSerializer(obj);
            // A Fault written as a root gets the same detail serializer that is used for a Fault
            // inside an envelope body.
            var faultSerializer = serializer as FaultSerializer;
            if (faultSerializer != null)
                faultSerializer.Set(DetailSerializer);
            // Attributes must be written before any content, because an XmlWriter can add
            // attributes only while the start tag is still open.
            serializer.WriteXmlAttributes(writer);
            serializer.WriteXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes in a fixed order: the Envelope start tag with all its namespace declarations,
        /// then Header, then Body. The declarations must come before the first child element
        /// because they are attributes of the Envelope start tag.
        /// </summary>
        private void WriteEnvelope(XteeXmlWriter writer, ISoapEnvelope envelope)
        {
            writer.WriteEnvelopeStart();

            // Prefixes that the Envelope start already carries. Seeding the set stops Declare from
            // binding them again if the target namespace or another declaration reuses one of
            // these prefixes.
            var declared = new HashSet<string>
            {
                XteeXmlWriter.SoapEnvelopePrefix, XteeXmlWriter.SoapEncodingPrefix, XteeXmlWriter.XsdPrefix, XteeXmlWriter.XsiPrefix
            };
            // For example, a TargetNamespace with an empty Name and a non-empty namespace is
            // declared with prefix tns. A null TargetNamespace or an empty Namespace declares
            // nothing, and the body then falls back to its type's namespace below.
            if (envelope.TargetNamespace != null && !string.IsNullOrEmpty(envelope.TargetNamespace.Namespace))
                Declare(writer, declared, string.IsNullOrEmpty(envelope.TargetNamespace.Name) ? "tns" : envelope.TargetNamespace.Name, envelope.TargetNamespace.Namespace);
            // Entries with a null or empty prefix, or an empty namespace, are skipped, so a
            // default namespace is never declared here. A prefix already taken, for example by the
            // target namespace, keeps its first binding.
            if (envelope.OtherNamespaceDeclarations != null)
                foreach (var declaration in envelope.OtherNamespaceDeclarations)
                    if (declaration != null && !string.IsNullOrEmpty(declaration.Name) && !string.IsNullOrEmpty(declaration.Namespace))
                        Declare(writer, declared, declaration.Name, declaration.Namespace);
            // With an X-Road 4.0 header (client / service identifiers) the usual xrd and id prefixes
            // are bound on the Envelope, unless its namespaces are bound already; the body's
            // identifiers use them too.
            if (envelope.Header != null && (envelope.Header.Client != null || envelope.Header.Service != null))
            {
                // If the prefix xrd is already bound to some other namespace, Declare leaves it
                // alone and the namespace gets no prefix at this level.
                if (string.IsNullOrEmpty(writer.LookupPrefix(XRoadNamespace)))
                    Declare(writer, declared, "xrd", XRoadNamespace);
                if (string.IsNullOrEmpty(writer.LookupPrefix(IdentifiersNamespace)))
                    Declare(writer, declared, "id", IdentifiersNamespace);
            }

            // A header captured on read takes precedence over the Header object, so an envelope
            // that is read and written again keeps the header XML it was read with, even if Header
            // was changed.
            if (envelope.HeaderStream != null)
            {
                CopyHeader(writer, envelope.HeaderStream);
            }
            else if (envelope.Header != null)
            {
                writer.WriteStartElement(XteeXmlWriter.SoapEnvelopePrefix, "Header", SoapEnv);
                // The Header object is written with the serializer the registry gives for its
                // runtime type.
                var metadata = SerializationMetaRegistry.GetMetaData(envelope.Header);
                var serializer = metadata.NewSerializer(envelope.Header);
                serializer.WriteXmlAttributes(writer);
                serializer.WriteXml(writer);
                writer.WriteEndElement();
            }

            writer.WriteStartElement(XteeXmlWriter.SoapEnvelopePrefix, "Body", SoapEnv);
            // A Fault body is handled before the general case because it is written as
            // SOAP-ENV:Fault rather than as an operation element, and it needs the detail
            // serializer.
            var fault = envelope.Body as Fault;
            if (fault != null)
            {
                writer.WriteStartElement(XteeXmlWriter.SoapEnvelopePrefix, "Fault", SoapEnv);
                new FaultSerializer(fault).Set(DetailSerializer).WriteXml(writer);
                writer.WriteEndElement();
            }
            else if (envelope.Body != null)
            {
                var metadata = SerializationMetaRegistry.GetMetaData(envelope.Body);
                // The operation element's namespace is the envelope's target namespace when that
                // is set, and otherwise the body type's own namespace.
                var ns = envelope.TargetNamespace != null && !string.IsNullOrEmpty(envelope.TargetNamespace.Namespace)
                    ? envelope.TargetNamespace.Namespace
                    : metadata.TypeQualifiedName.Namespace;
                // For example, a Body whose registry name is X with a null OperationName gives
                // element X. A set OperationName renames the element without changing which
                // serializer writes it.
                var operationName = string.IsNullOrEmpty(envelope.OperationName) ? metadata.TypeQualifiedName.Name : envelope.OperationName;
                // Reuses the prefix already bound to ns on the Envelope; only when none is in
                // scope is the target namespace's Name, or else tns, used.
                var prefix = writer.LookupPrefix(ns);
                if (prefix == null)
                    prefix = envelope.TargetNamespace != null && !string.IsNullOrEmpty(envelope.TargetNamespace.Name) ? envelope.TargetNamespace.Name : "tns";
                writer.WriteStartElement(prefix, operationName, ns);
                var serializer = metadata.NewSerializer(envelope.Body);
                serializer.WriteXmlAttributes(writer);
                serializer.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement(); // Body
            writer.WriteEndElement(); // Envelope
        }

        private static void Declare(XteeXmlWriter writer, HashSet<string> declared, string prefix, string ns)
        {
            // A prefix is bound once on the Envelope; a second binding of it would not be well-formed.
            if (declared.Add(prefix))
                writer.DeclareNamespace(prefix, ns);
        }

        /// <summary>
        /// Writes a header read before (a SOAP-ENV:Header element, or its children only) as
        /// SOAP-ENV:Header with the same content.
        /// </summary>
        private static void CopyHeader(XteeXmlWriter writer, MemoryStream headerStream)
        {
            // Attributes and child nodes go straight to the inner XmlWriter, so they are copied as
            // nodes rather than written again by a serializer.
            var inner = writer.InnerWriter;
            // Rewound because the stream may have been left at any position; the finally block
            // rewinds it again for later readers.
            headerStream.Position = 0;
            // Fragment conformance accepts a stream that holds only Header children, possibly
            // several top-level elements. CloseInput false keeps the MemoryStream usable after the
            // reader is disposed.
            var settings = new XmlReaderSettings
            {
                ConformanceLevel = ConformanceLevel.Fragment,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                CheckCharacters = false,
                CloseInput = false
            };
            try
            {
                using (var reader = XmlReader.Create(headerStream, settings))
                {
                    // MoveToContent skips leading whitespace and any XML declaration, so the check
                    // below sees the first element.
                    reader.MoveToContent();
                    writer.WriteStartElement(XteeXmlWriter.SoapEnvelopePrefix, "Header", SoapEnv);
                    // First case: the stream holds a whole SOAP-ENV:Header element, as
                    // CopyHeaderOut produces. Its attributes and children are carried over, and
                    // its own start tag is replaced by the one just written.
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Header" && reader.NamespaceURI == SoapEnv)
                    {
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                if (reader.NamespaceURI == XmlnsNs)
                                {
                                    // A default namespace declaration gives an empty prefix here
                                    // and is not declared again.
                                    var prefix = reader.Prefix == "xmlns" ? reader.LocalName : string.Empty;
                                    // The element's own prefix is bound by the element already.
                                    if (prefix != XteeXmlWriter.SoapEnvelopePrefix && prefix.Length > 0)
                                        writer.DeclareNamespace(prefix, reader.Value);
                                }
                                else
                                {
                                    // All other attributes keep their prefix and namespace.
                                    inner.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                                }
                            } while (reader.MoveToNextAttribute());
                            // Moves back to the element so that IsEmptyElement below refers to the
                            // Header, not to the last attribute.
                            reader.MoveToElement();
                        }
                        if (!reader.IsEmptyElement)
                        {
                            // WriteNode copies each child with its whole subtree and leaves the
                            // reader after it, so the loop stops at the Header's end tag.
                            reader.Read();
                            while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
                                inner.WriteNode(reader, false);
                        }
                    }
                    else
                    {
                        // Second case: the stream holds bare header children. Every top-level node
                        // is copied, and stray end tags or the initial reader state are stepped
                        // over.
                        while (!reader.EOF)
                        {
                            if (reader.NodeType == XmlNodeType.None || reader.NodeType == XmlNodeType.EndElement)
                            {
                                if (!reader.Read()) break;
                                continue;
                            }
                            inner.WriteNode(reader, false);
                        }
                    }
                    // Closes the written Header element in both cases.
                    writer.WriteEndElement();
                }
            }
            finally
            {
                // Rewound even after a failure, so the next reader of HeaderStream starts at the
                // beginning.
                headerStream.Position = 0;
            }
        }

        #endregion

        #region Deserialize

        public T Deserialize<T>(Stream stream)
        {
            return Deserialize<T>(stream, null);
        }

        public T Deserialize<T>(Stream stream, ISoapMessage inputMessage)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            // The cast expects Create to return an XteeXmlReader, which carries readerSettings and
            // the input message to every serializer that reads from it.
            using (var xteeReader = (XteeXmlReader)XteeXmlReader.Create(stream, readerSettings, inputMessage))
            {
                var reader = xteeReader.InnerReader;
                reader.MoveToContent();
                // An empty stream, or one holding only whitespace, ends here.
                if (reader.NodeType != XmlNodeType.Element)
                    throw new XteeXmlReaderException("The document has no root element.", new Exception());

                // The envelope path is taken when T is an envelope type or a supertype of
                // SoapEnvelope. For example, Deserialize<object> of an Envelope returns a
                // SoapEnvelope, not its body.
                if (reader.LocalName == "Envelope" && reader.NamespaceURI == SoapEnv
                    && (typeof(ISoapEnvelope).IsAssignableFrom(typeof(T)) || typeof(T).IsAssignableFrom(typeof(SoapEnvelope))))
                {
                    // An envelope type with a serializer of its own (EmptySoapEnvelope) reads itself.
                    var own = typeof(T).IsAbstract ? null : SerializationMetaRegistry.FindMetaData(typeof(T));
                    // Only a non-abstract T whose registry entry serializes exactly T and is
                    // primary reads the whole Envelope element itself. Otherwise ReadEnvelope
                    // parses the envelope part by part and creates T.
                    if (own != null && own.SerializedType == typeof(T) && own.IsPrimary)
                        return ReadWithSerializer<T>(xteeReader, own);
                    return (T)ReadEnvelope(xteeReader, typeof(T));
                }
                // Any other T, given an Envelope, receives its body. For a reference type T, an
                // empty Body gives null, and a body of another type fails at the cast.
                if (reader.LocalName == "Envelope" && reader.NamespaceURI == SoapEnv)
                {
                    // Asked for the body of an envelope: a Fault there is thrown.
                    var envelope = (ISoapEnvelope)ReadEnvelope(xteeReader, typeof(SoapEnvelope));
                    var fault = envelope.Body as Fault;
                    if (fault != null)
                        throw new XteeSoapTechnicalFault(fault);
                    return (T)envelope.Body;
                }
                // The root is not an Envelope, so the root element itself is read as the object.
                return ReadRoot<T>(xteeReader);
            }
        }

        /// <summary>
        /// Chooses metadata in this order: the root's xsi:type, then T when it is concrete and not
        /// object, then the root's own qualified name. For example, Deserialize&lt;object&gt; of an
        /// element Foo with no xsi:type looks up Foo in its namespace.
        /// </summary>
        private T ReadRoot<T>(XteeXmlReader xteeReader)
        {
            var reader = xteeReader.InnerReader;
            SerializationMetadata metadata = null;
            var typeAttribute = xteeReader.GetTypeAttribute();
            if (typeAttribute != null)
                metadata = SerializationMetaRegistry.FindMetaData(ResolveQName(reader, typeAttribute));
            if (metadata == null && !typeof(T).IsAbstract && typeof(T) != typeof(object))
                metadata = SerializationMetaRegistry.FindMetaData(typeof(T));
            if (metadata == null)
                metadata = SerializationMetaRegistry.GetMetaData(new XmlQualifiedName(reader.LocalName, reader.NamespaceURI));
            return ReadWithSerializer<T>(xteeReader, metadata);
        }

        private T ReadWithSerializer<T>(XteeXmlReader xteeReader, SerializationMetadata metadata)
        {
            // The entity is created first and handed to the serializer, which fills it in place.
            var entity = metadata.NewEntity<T>();
            var serializer = metadata.NewSerializer(entity);
            var faultSerializer = serializer as FaultSerializer;
            // A Fault root is read with the reader's detail serializer, not the one used for
            // writing.
            if (faultSerializer != null)
                faultSerializer.Set(xteeReader.FaultDetailSerializer);
            ReadElement(xteeReader, serializer);
            return entity;
        }

        /// <summary>
        /// Reads the current element with the serializer: its attributes, then its content; what the
        /// serializer leaves unread is skipped, and the reader ends after the element.
        /// </summary>
        private static void ReadElement(XteeXmlReader xteeReader, AbstractXteeSerializable serializer)
        {
            var reader = xteeReader.InnerReader;
            serializer.ReadXmlAttributes(xteeReader);
            // Attributes are read before the empty check because an empty element can still carry
            // them; Skip then moves past the self-closing tag.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            // The depth of the element itself, used to find its matching end tag after the
            // serializer returns.
            var depth = reader.Depth;
            reader.ReadStartElement();
            reader.MoveToContent();
            serializer.ReadXml(xteeReader);
            // Anything the serializer left unread at deeper levels is skipped whole. For example,
            // a serializer that reads two of three children leaves the reader on the third, which
            // is passed over here.
            SkipToEndOf(reader, depth);
            if (reader.NodeType == XmlNodeType.EndElement)
                reader.ReadEndElement();
        }

        /// <summary>
        /// Stops at the end tag at the given depth, or at any node that is not deeper than the
        /// element, so it never skips content that belongs to the element's parent.
        /// </summary>
        private static void SkipToEndOf(XmlReader reader, int depth)
        {
            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.Depth <= depth) break;
                reader.Skip();
            }
        }

        /// <summary>
        /// For example, "x:Foo" with x bound gives Foo in x's namespace, and an unbound prefix
        /// gives the empty namespace. A value with no colon takes the namespace of the current
        /// element, not the default namespace.
        /// </summary>
        private static XmlQualifiedName ResolveQName(XmlReader reader, string value)
        {
            var colon = value.IndexOf(':');
            if (colon < 0)
                return new XmlQualifiedName(value, reader.NamespaceURI);
            return new XmlQualifiedName(value.Substring(colon + 1), reader.LookupNamespace(value.Substring(0, colon)) ?? string.Empty);
        }

        /// <summary>
        /// Builds the envelope step by step: the Envelope's attributes, an optional Header captured
        /// as a stream, the required Body, and then the typed header once the body shows which
        /// operation this is.
        /// </summary>
        private object ReadEnvelope(XteeXmlReader xteeReader, Type requested)
        {
            var reader = xteeReader.InnerReader;
            // A SoapEnvelope is created for abstract types and for supertypes of SoapEnvelope. Any
            // other requested type needs a public parameterless constructor for Activator.
            ISoapEnvelope envelope = requested.IsAbstract || requested.IsAssignableFrom(typeof(SoapEnvelope))
                ? new SoapEnvelope()
                : (ISoapEnvelope)Activator.CreateInstance(requested);

            // The Envelope's declarations go with the header when it is kept as a stream.
            var declarations = new List<KeyValuePair<string, string>>();
            // All declarations are collected, with the default one under an empty key, because the
            // header copy needs every one of them, even though only named ones become
            // OtherNamespaceDeclarations.
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    if (reader.NamespaceURI == XmlnsNs)
                        declarations.Add(new KeyValuePair<string, string>(reader.Prefix == "xmlns" ? reader.LocalName : string.Empty, reader.Value));
                } while (reader.MoveToNextAttribute());
                reader.MoveToElement();
            }
            // The standard SOAP-ENV, SOAP-ENC, xsd and xsi bindings are left out because writing
            // adds them anyway. A standard prefix bound to a different namespace is kept.
            envelope.OtherNamespaceDeclarations = declarations
                .Where(d => d.Key.Length > 0 && !IsStandardPrefix(d.Key, d.Value))
                .Select(d => new XmlQualifiedName(d.Key, d.Value)).ToList();

            // A self-closing Envelope gives an envelope with no header and no body.
            if (reader.IsEmptyElement)
                return envelope;
            reader.Read();
            reader.MoveToContent();

            // The Header is optional; when present it is consumed here, so the reader ends up on
            // whatever follows it.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Header" && reader.NamespaceURI == SoapEnv)
            {
                envelope.HeaderStream = CopyHeaderOut(reader, declarations);
                reader.MoveToContent();
            }

            // A Body must come next, after the optional Header; anything else throws with the name
            // that was found.
            if (!(reader.NodeType == XmlNodeType.Element && reader.LocalName == "Body" && reader.NamespaceURI == SoapEnv))
                throw new UnExpectedElementException(">>Envelope>Body", new XmlQualifiedName(reader.LocalName, reader.NamespaceURI).ToString());

            XteeOperationMatch match = null;
            // An empty Body leaves both Body and match null.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                reader.MoveToContent();
                // IsAtFault is checked first, so a Fault is never treated as an operation element.
                if (xteeReader.IsAtFault())
                {
                    var fault = new Fault();
                    // A self-closing Fault gives an empty Fault object.
                    if (!reader.IsEmptyElement)
                    {
                        reader.ReadStartElement();
                        reader.MoveToContent();
                        new FaultSerializer(fault).Set(xteeReader.FaultDetailSerializer).ReadXml(xteeReader);
                        // Expects the fault serializer to have stopped on the Fault's end tag.
                        reader.ReadEndElement();
                    }
                    else
                    {
                        reader.Skip();
                    }
                    envelope.Body = fault;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    var operation = new XmlQualifiedName(reader.LocalName, reader.NamespaceURI);
                    envelope.OperationName = reader.LocalName;
                    // For example, an element ns1:getData gives OperationName getData and a
                    // TargetNamespace named ns1. An unprefixed element is named tns.
                    envelope.TargetNamespace = new XmlQualifiedName(string.IsNullOrEmpty(reader.Prefix) ? "tns" : reader.Prefix, reader.NamespaceURI);
                    // The target binding is kept only as TargetNamespace, so it is not also listed
                    // among the other declarations.
                    envelope.OtherNamespaceDeclarations.RemoveAll(d => d.Name == envelope.TargetNamespace.Name && d.Namespace == envelope.TargetNamespace.Namespace);

                    // A registered operation decides the body and header types; otherwise the body
                    // comes from the serializer registered for the element's own name.
                    match = XteeOperationRegistry.Find(operation);
                    var bodyMetadata = match != null
                        ? SerializationMetaRegistry.GetMetaData(match.BodyType)
                        : SerializationMetaRegistry.GetMetaData(operation);
                    // Created as object because the body type is known only at run time.
                    var body = bodyMetadata.NewEntity<object>();
                    ReadElement(xteeReader, bodyMetadata.NewSerializer(body));
                    envelope.Body = body;

                    var soapEnvelope = envelope as SoapEnvelope;
                    if (soapEnvelope != null)
                        soapEnvelope.IsRequestEnvelope = match != null ? match.IsRequest : !operation.Name.EndsWith("Response");
                }
            }

            // Parsed only now, after the body, because the match picks the header type. With no
            // match, OldHeaderType checks the header's namespace; a null type leaves Header null
            // while HeaderStream keeps the XML.
            if (envelope.HeaderStream != null)
            {
                var headerType = match != null && match.HeaderType != null ? match.HeaderType : OldHeaderType(envelope.HeaderStream);
                if (headerType != null)
                    envelope.Header = ReadHeader(envelope.HeaderStream, headerType, xteeReader.InputMessage);
            }
            return envelope;
        }

        private static bool IsStandardPrefix(string prefix, string ns)
        {
            return (prefix == XteeXmlWriter.SoapEnvelopePrefix && ns == SoapEnv)
                   || (prefix == XteeXmlWriter.SoapEncodingPrefix && ns == XteeXmlWriter.SoapEncodingNamespace)
                   || (prefix == XteeXmlWriter.XsdPrefix && ns == XteeXmlWriter.XsdNamespace)
                   || (prefix == XteeXmlWriter.XsiPrefix && ns == XteeXmlWriter.XsiNamespace);
        }

        /// <summary>
        /// Copies the SOAP-ENV:Header element the reader stands on into a stream, with the
        /// Envelope's namespace declarations added to it, so that it stands alone (QName values
        /// such as xsi:type keep their prefixes). The reader ends after the Header.
        /// </summary>
        private static MemoryStream CopyHeaderOut(XmlReader reader, List<KeyValuePair<string, string>> envelopeDeclarations)
        {
            // The header is written again with a plain XmlWriter in fragment mode; the stream is
            // rewound and returned open for later reads.
            var stream = new MemoryStream();
            var settings = XteeXmlWriter.CreateDefaultSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            using (var writer = XmlWriter.Create(stream, settings))
            {
                var headerPrefix = reader.Prefix;
                writer.WriteStartElement(headerPrefix, reader.LocalName, reader.NamespaceURI);

                // Envelope declarations go in first and the Header's own declarations after, so a
                // prefix declared on both keeps the Header's namespace, just as it would in scope.
                var declarations = new Dictionary<string, string>();
                foreach (var d in envelopeDeclarations)
                    declarations[d.Key] = d.Value;
                var attributes = new List<string[]>();
                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        if (reader.NamespaceURI == XmlnsNs)
                            declarations[reader.Prefix == "xmlns" ? reader.LocalName : string.Empty] = reader.Value;
                        else
                            attributes.Add(new[] { reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value });
                    } while (reader.MoveToNextAttribute());
                    reader.MoveToElement();
                }
                foreach (var d in declarations)
                {
                    // The Header's own prefix is skipped because WriteStartElement already binds
                    // it.
                    if (d.Key == headerPrefix) continue;
                    // An empty key is the default namespace and is written as a bare xmlns
                    // attribute.
                    if (d.Key.Length == 0)
                        writer.WriteAttributeString("xmlns", d.Value);
                    else
                        writer.WriteAttributeString("xmlns", d.Key, XmlnsNs, d.Value);
                }
                foreach (var a in attributes)
                    writer.WriteAttributeString(a[0], a[1], a[2], a[3]);

                // An empty Header is simply stepped over. Otherwise each child is copied until the
                // end tag, which is then consumed so the reader stands after the Header.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.Read();
                    while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
                        writer.WriteNode(reader, false);
                    if (reader.NodeType == XmlNodeType.EndElement)
                        reader.ReadEndElement();
                }
                writer.WriteEndElement();
                writer.Flush();
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The old header types by the namespace of the header's first element: xtee.xsd ->
        /// StandardHeader, x-road.ee -> XRoadStandardHeader; else null.
        /// </summary>
        private static Type OldHeaderType(MemoryStream headerStream)
        {
            // Reads the stream's root, which is the Header element, steps inside it and checks the
            // first element child. A Header that is empty, or whose next node is not an element,
            // gives null.
            headerStream.Position = 0;
            try
            {
                using (var reader = XteeXmlReader.InternalCreate(headerStream))
                {
                    reader.MoveToContent();
                    if (reader.IsEmptyElement) return null;
                    reader.Read();
                    reader.MoveToContent();
                    if (reader.NodeType != XmlNodeType.Element) return null;
                    if (reader.NamespaceURI == XteeNamespace) return typeof(StandardHeader);
                    if (reader.NamespaceURI == XRoadEeNamespace) return typeof(XRoadStandardHeader);
                    return null;
                }
            }
            finally
            {
                headerStream.Position = 0;
            }
        }

        /// <summary>
        /// Reads the header kept as a stream with the serializer of headerType, skipping the
        /// children that serializer does not know.
        /// </summary>
        private IHeader ReadHeader(MemoryStream headerStream, Type headerType, ISoapMessage inputMessage)
        {
            // A new reader with the same settings and input message as the envelope read, so
            // header serializers see the same options.
            headerStream.Position = 0;
            try
            {
                using (var xteeReader = (XteeXmlReader)XteeXmlReader.Create(headerStream, readerSettings, inputMessage))
                {
                    var reader = xteeReader.InnerReader;
                    reader.MoveToContent();
                    var metadata = SerializationMetaRegistry.GetMetaData(headerType);
                    // Created through the registry as IHeader, so headerType must be registered
                    // with a serializer whose entity is an IHeader.
                    var header = metadata.NewEntity<IHeader>();
                    var serializer = metadata.NewSerializer(header);
                    serializer.ReadXmlAttributes(xteeReader);
                    if (!reader.IsEmptyElement)
                    {
                        reader.Read();
                        reader.MoveToContent();
                        // Each pass lets the serializer read what it can and then skips one
                        // unknown child, so reading carries on with the next child. For example,
                        // with children A, X and B where X is unknown, A is read, X is skipped and
                        // B is read on the next pass.
                        while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
                        {
                            serializer.ReadXml(xteeReader);
                            // The 4.0 header serializers stop at the first child they do not know.
                            if (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
                                reader.Skip();
                            reader.MoveToContent();
                        }
                    }
                    return header;
                }
            }
            finally
            {
                headerStream.Position = 0;
            }
        }

        #endregion
    }
}
