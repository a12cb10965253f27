#pragma warning disable 1591
namespace Metadata.Xroad.Eu.Headers {
    
    
    /// <remarks/>
    [global::Xtee.Core.Attributes.XmlType(Name="listMethodsOutputHeader", Namespace="http://metadata.x-road.eu/", Target=typeof(global::Metadata.Xroad.Eu.Headers.ListMethodsOutputHeader))]
    public class ListMethodsOutputHeaderSerializer : global::Xtee.Core.Types.AbstractXteeSerializable {
        
        /// <remarks/>
        protected global::Metadata.Xroad.Eu.Headers.ListMethodsOutputHeader clazz;

        /// <remarks/>
        public ListMethodsOutputHeaderSerializer(global::Metadata.Xroad.Eu.Headers.ListMethodsOutputHeader clazz) {
            // The same instance is the source for WriteXml and the target ReadXml fills. It is not
            // null-checked here, so a null only fails at the first property access.
            this.clazz = clazz;
        }

        /// <remarks/>
        public override void WriteXmlAttributes(global::Xtee.Core.IXteeXmlWriter Writer) {
            base.WriteXmlAttributes(Writer);
        }

        /// <remarks/>
        public override void WriteXml(global::Xtee.Core.IXteeXmlWriter Writer) {
            // The base content is written first, so it comes before the client element.
            base.WriteXml(Writer);
            // The start element is opened before the null check, so a null Client throws while the
            // client element is still open in the writer.
            Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "client", "http://x-road.eu/xsd/xroad.xsd");
            if ((clazz.Client != null)) {
                // Metadata is looked up for the runtime object rather than the declared type, so a
                // subclass of XRoadClientIdentifierType gets its own serializer.
                global::Xtee.Core.SerializationMetadata GlobalXtee1 = GetMetaData(((object) (clazz.Client)));
                // A type attribute is written only when ShouldWriteTypeAttribute decides that the
                // runtime type needs one next to the declared XRoadClientIdentifierType. It has to
                // come before any child content, because it belongs to the open start tag.
                if (ShouldWriteTypeAttribute(typeof(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType), clazz.Client.GetType())) {
                    Writer.WriteTypeAttribute(GlobalXtee1.TypeQualifiedName.Namespace, GlobalXtee1.TypeQualifiedName.Name);
                }
                // The nested serializer writes its attributes before its content, since attributes
                // are only valid while the start tag is still open.
                global::Xtee.Core.Types.AbstractXteeSerializable GlobalXtee2 = GlobalXtee1.NewSerializer(clazz.Client);
                GlobalXtee2.WriteXmlAttributes(Writer);
                GlobalXtee2.WriteXml(Writer);
            }
            else {
                throw new global::Xtee.Core.Exceptions.NillableNotAllowedException("Nullable is not allowed for element : Client");
            }
            Writer.WriteEndElement();
            // Service follows the same steps as client, with XRoadServiceIdentifierType as the
            // declared type.
            Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "service", "http://x-road.eu/xsd/xroad.xsd");
            if ((clazz.Service != null)) {
                global::Xtee.Core.SerializationMetadata GlobalXtee3 = GetMetaData(((object) (clazz.Service)));
                if (ShouldWriteTypeAttribute(typeof(global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType), clazz.Service.GetType())) {
                    Writer.WriteTypeAttribute(GlobalXtee3.TypeQualifiedName.Namespace, GlobalXtee3.TypeQualifiedName.Name);
                }
                global::Xtee.Core.Types.AbstractXteeSerializable GlobalXtee4 = GlobalXtee3.NewSerializer(clazz.Service);
                GlobalXtee4.WriteXmlAttributes(Writer);
                GlobalXtee4.WriteXml(Writer);
            }
            else {
                throw new global::Xtee.Core.Exceptions.NillableNotAllowedException("Nullable is not allowed for element : Service");
            }
            Writer.WriteEndElement();
            Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "userId", "http://x-road.eu/xsd/xroad.xsd");
            if ((clazz.UserId != null)) {
                // Only null is rejected, so an empty string still produces an empty userId
                // element.
                Writer.WriteString(new global::Xtee.Core.Schema.XsdString(clazz.UserId).ToString());
            }
            else {
                throw new global::Xtee.Core.Exceptions.NillableNotAllowedException("Nullable is not allowed for element : UserId");
            }
            Writer.WriteEndElement();
            Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "id", "http://x-road.eu/xsd/xroad.xsd");
            if ((clazz.Id != null)) {
                Writer.WriteString(new global::Xtee.Core.Schema.XsdString(clazz.Id).ToString());
            }
            else {
                throw new global::Xtee.Core.Exceptions.NillableNotAllowedException("Nullable is not allowed for element : Id");
            }
            Writer.WriteEndElement();
            Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "protocolVersion", "http://x-road.eu/xsd/xroad.xsd");
            if ((clazz.ProtocolVersion != null)) {
                Writer.WriteString(new global::Xtee.Core.Schema.XsdString(clazz.ProtocolVersion).ToString());
            }
            else {
                throw new global::Xtee.Core.Exceptions.NillableNotAllowedException("Nullable is not allowed for element : ProtocolVersion");
            }
            Writer.WriteEndElement();
            // requestHash is optional. When it is null no element is written at all, unlike the
            // five required elements above, which throw.
            if ((clazz.RequestHash != null)) {
                Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "requestHash", "http://x-road.eu/xsd/xroad.xsd");
                Writer.WriteString(clazz.RequestHash.ToString());
                Writer.WriteEndElement();
            }
        }

        /// <remarks/>
        public override void ReadXmlAttributes(global::Xtee.Core.IXteeXmlReader Reader) {
            base.ReadXmlAttributes(Reader);
        }

        /// <remarks/>
        public override void ReadXml(global::Xtee.Core.IXteeXmlReader Reader) {
            // The base reading runs before the child elements are consumed.
            base.ReadXml(Reader);
            // Each branch consumes one element and continues with the loop. Order is not enforced,
            // so a repeated element overwrites the earlier value. An element that is missing
            // leaves its property unchanged, because required-ness is only checked on write.
            for (; ; ) {
                if ((Reader.LocalName == "client")) {
                    // An element marked nil is rejected here, instead of being stored as null.
                    if (Reader.IsElementNil()) {
                        throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>client");
                    }
                    // Metadata is resolved from the reader, with XRoadClientIdentifierType in the
                    // identifiers namespace given as the declared type.
                    global::Xtee.Core.SerializationMetadata GlobalXtee1 = this.GetMetaData<global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType>(Reader, "XRoadClientIdentifierType", "http://x-road.eu/xsd/identifiers");
                    // The entity is created before the emptiness check, so an empty client element
                    // still leaves Client non-null, with default values.
                    clazz.Client = GlobalXtee1.NewEntity<global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType>();
                    if (!Reader.IsEmptyElement) {
                        global::Xtee.Core.Types.AbstractXteeSerializable GlobalXtee2 = GlobalXtee1.NewSerializer(clazz.Client);
                        // Attributes are read before ReadStartElement, because they sit on the
                        // start tag, which ReadStartElement moves past.
                        GlobalXtee2.ReadXmlAttributes(Reader);
                        Reader.ReadStartElement("client", "http://x-road.eu/xsd/xroad.xsd");
                        GlobalXtee2.ReadXml(Reader);
                        Reader.ReadEndElement();
                    }
                    else {
                        // An empty element has no start/end pair to read, so it is skipped as a
                        // whole.
                        Reader.Skip();
                    }
                    continue;
                }
                if ((Reader.LocalName == "service")) {
                    if (Reader.IsElementNil()) {
                        throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>service");
                    }
                    // Service is read with the same steps as client, with
                    // XRoadServiceIdentifierType as the declared type.
                    global::Xtee.Core.SerializationMetadata GlobalXtee3 = this.GetMetaData<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>(Reader, "XRoadServiceIdentifierType", "http://x-road.eu/xsd/identifiers");
                    clazz.Service = GlobalXtee3.NewEntity<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>();
                    if (!Reader.IsEmptyElement) {
                        global::Xtee.Core.Types.AbstractXteeSerializable GlobalXtee4 = GlobalXtee3.NewSerializer(clazz.Service);
                        GlobalXtee4.ReadXmlAttributes(Reader);
                        Reader.ReadStartElement("service", "http://x-road.eu/xsd/xroad.xsd");
                        GlobalXtee4.ReadXml(Reader);
                        Reader.ReadEndElement();
                    }
                    else {
                        Reader.Skip();
                    }
                    continue;
                }
                if ((Reader.LocalName == "userId")) {
                    if (Reader.IsElementNil()) {
                        throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>userId");
                    }
                    // ReadElementString returns the element's text and moves the reader past the
                    // element, ready for the next loop pass.
                    clazz.UserId = new global::Xtee.Core.Schema.XsdString(Reader.ReadElementString("userId", "http://x-road.eu/xsd/xroad.xsd")).Value;
                    continue;
                }
                if ((Reader.LocalName == "id")) {
                    if (Reader.IsElementNil()) {
                        throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>id");
                    }
                    clazz.Id = new global::Xtee.Core.Schema.XsdString(Reader.ReadElementString("id", "http://x-road.eu/xsd/xroad.xsd")).Value;
                    continue;
                }
                if ((Reader.LocalName == "protocolVersion")) {
                    if (Reader.IsElementNil()) {
                        throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>protocolVersion");
                    }
                    clazz.ProtocolVersion = new global::Xtee.Core.Schema.XsdString(Reader.ReadElementString("protocolVersion", "http://x-road.eu/xsd/xroad.xsd")).Value;
                    continue;
                }
                if ((Reader.LocalName == "requestHash")) {
                    if (Reader.IsElementNil()) {
                        throw new global::Xtee.Core.Exceptions.NillableNotAllowedException(">>>requestHash");
                    }
                    // The raw text is passed to the RequestHashType constructor.
                    clazz.RequestHash = new global::Metadata.Xroad.Eu.Headers.ListMethodsOutputHeader.RequestHashType(Reader.ReadElementString("requestHash", "http://x-road.eu/xsd/xroad.xsd"));
                    continue;
                }
                // An unknown local name ends the loop without consuming anything, so the caller
                // finds the reader on that element or on the parent's end tag.
                break;
            }
            ;
        }
    }
}
#pragma warning restore 1591
