/*
 * Converts a ListMethodsInputHeader object to XML and back through the single instance held in
 * clazz. WriteXml outputs client, service, userId, id and protocolVersion under the xroad.xsd
 * namespace, in that order. It delegates the two identifiers to serializers created from their
 * runtime metadata and writes the three strings via XsdString. ReadXml consumes those children in
 * any order and stores each into clazz, returning when it meets a name it does not handle. Every
 * element must be non-null on write, and an explicitly nil element on read raises
 * NillableNotAllowedException.
 */
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.Core.Exceptions;
using Xtee.Core.Attributes;
using Xtee.Core.Types;
using System;

namespace Metadata.Xroad.Eu.Headers {
    [XmlType(Name="listMethodsInputHeader", Namespace="http://metadata.x-road.eu/", Target=typeof(ListMethodsInputHeader)) ]
	public class ListMethodsInputHeaderSerializer : AbstractXteeSerializable {
		/// <summary>
		/// ReadXml mutates this object in place; the caller keeps the reference it passed to the
		/// constructor to see the result.
		/// </summary>
		protected ListMethodsInputHeader clazz;
		 public ListMethodsInputHeaderSerializer(ListMethodsInputHeader clazz) {
			this.clazz = clazz;
		}
		public override void WriteXmlAttributes (IXteeXmlWriter Writer) {
			base.WriteXmlAttributes(Writer);
		}
		public override void WriteXml(IXteeXmlWriter Writer) {
			base. WriteXml(Writer);
			// Since the start tag is already written when Client is found null, the thrown
			// exception leaves partial output behind.
			Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "client", "http://x-road.eu/xsd/xroad.xsd");
			if(clazz.Client != null) {
				SerializationMetadata mdClient = GetMetaData(clazz.Client);
				// ShouldWriteTypeAttribute weighs the declared client identifier type against the
				// actual one. When it says yes, the type attribute is added to the client start
				// tag before any nested attributes or content.
				if (ShouldWriteTypeAttribute(typeof(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType), clazz.Client.GetType())) {
					Writer.WriteTypeAttribute(mdClient.TypeQualifiedName.Namespace, mdClient.TypeQualifiedName.Name);
				}
				AbstractXteeSerializable serializerClient = mdClient.NewSerializer(clazz.Client);
				// The nested serializer writes its attributes before its content, the order XML
				// writers require while a start tag is open.
				serializerClient.WriteXmlAttributes(Writer);
				serializerClient.WriteXml(Writer);
			} else {
				throw new NillableNotAllowedException("Nullable is not allowed for element : Client");
			}
			Writer.WriteEndElement();
			Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "service", "http://x-road.eu/xsd/xroad.xsd");
			if(clazz.Service != null) {
				SerializationMetadata mdService = GetMetaData(clazz.Service);
				// Same pattern as for client, with the service identifier type as the declared
				// type.
				if (ShouldWriteTypeAttribute(typeof(global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType), clazz.Service.GetType())) {
					Writer.WriteTypeAttribute(mdService.TypeQualifiedName.Namespace, mdService.TypeQualifiedName.Name);
				}
				AbstractXteeSerializable serializerService = mdService.NewSerializer(clazz.Service);
				serializerService.WriteXmlAttributes(Writer);
				serializerService.WriteXml(Writer);
			} else {
				throw new NillableNotAllowedException("Nullable is not allowed for element : Service");
			}
			Writer.WriteEndElement();
			Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "userId", "http://x-road.eu/xsd/xroad.xsd");
			if(clazz.UserId != null) {
				Writer.WriteString(new XsdString(clazz.UserId).ToString());
			} else {
				throw new NillableNotAllowedException("Nullable is not allowed for element : UserId");
			}
			Writer.WriteEndElement();
			Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "id", "http://x-road.eu/xsd/xroad.xsd");
			if(clazz.Id != null) {
				Writer.WriteString(new XsdString(clazz.Id).ToString());
			} else {
				throw new NillableNotAllowedException("Nullable is not allowed for element : Id");
			}
			Writer.WriteEndElement();
			Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "protocolVersion", "http://x-road.eu/xsd/xroad.xsd");
			if(clazz.ProtocolVersion != null) {
				Writer.WriteString(new XsdString(clazz.ProtocolVersion).ToString());
			} else {
				throw new NillableNotAllowedException("Nullable is not allowed for element : ProtocolVersion");
			}
			Writer.WriteEndElement();
		}
		public override void ReadXmlAttributes (IXteeXmlReader Reader) {
			base. ReadXmlAttributes(Reader);
		}
		public override void ReadXml(IXteeXmlReader Reader) {
			base.ReadXml (Reader);
			// The loop consumes one known child per iteration and breaks on the first unrecognised
			// local name, usually the parent's end tag, without consuming it. Elements may appear
			// in any order and a later duplicate wins; namespaces play no part in choosing the
			// branch.
			while(true) {
				if((Reader.LocalName == "client")) {
					if(Reader.IsElementNil()) {
						throw new NillableNotAllowedException(">>>client");
					}
					SerializationMetadata mdClient = this.GetMetaData<global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType>(Reader, "XRoadClientIdentifierType", "http://x-road.eu/xsd/identifiers");
					// Creating and assigning the entity first means an empty client element still
					// produces a non-null Client with default contents.
					clazz.Client = mdClient.NewEntity<global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType>();
					if(!Reader.IsEmptyElement) {
						AbstractXteeSerializable deserializerClient = mdClient.NewSerializer(clazz.Client);
						// Attributes must be taken while the reader is on the start tag. After
						// ReadStartElement the nested ReadXml reads the children, and
						// ReadEndElement closes the element.
						deserializerClient.ReadXmlAttributes(Reader);
						Reader.ReadStartElement("client", "http://x-road.eu/xsd/xroad.xsd");
						deserializerClient.ReadXml(Reader);
						Reader.ReadEndElement();
					} else {
						Reader.Skip();
					}
					continue;
				}
				if((Reader.LocalName == "service")) {
					if(Reader.IsElementNil()) {
						throw new NillableNotAllowedException(">>>service");
					}
					SerializationMetadata mdService = this.GetMetaData<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>(Reader, "XRoadServiceIdentifierType", "http://x-road.eu/xsd/identifiers");
					clazz.Service = mdService.NewEntity<global::Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType>();
					if(!Reader.IsEmptyElement) {
						AbstractXteeSerializable deserializerService = mdService.NewSerializer(clazz.Service);
						deserializerService.ReadXmlAttributes(Reader);
						Reader.ReadStartElement("service", "http://x-road.eu/xsd/xroad.xsd");
						deserializerService.ReadXml(Reader);
						Reader.ReadEndElement();
					} else {
						Reader.Skip();
					}
					continue;
				}
				if((Reader.LocalName == "userId")) {
					if(Reader.IsElementNil()) {
						throw new NillableNotAllowedException(">>>userId");
					}
					// Reading with ReadElementString moves past the end tag, ready for the next
					// sibling.
					clazz.UserId = new XsdString(Reader.ReadElementString("userId", "http://x-road.eu/xsd/xroad.xsd")).Value;
					continue;
				}
				if((Reader.LocalName == "id")) {
					if(Reader.IsElementNil()) {
						throw new NillableNotAllowedException(">>>id");
					}
					clazz.Id = new XsdString(Reader.ReadElementString("id", "http://x-road.eu/xsd/xroad.xsd")).Value;
					continue;
				}
				if((Reader.LocalName == "protocolVersion")) {
					if(Reader.IsElementNil()) {
						throw new NillableNotAllowedException(">>>protocolVersion");
					}
					clazz.ProtocolVersion = new XsdString(Reader.ReadElementString("protocolVersion", "http://x-road.eu/xsd/xroad.xsd")).Value;
					continue;
				}
				break;
			}
		}
	}
}
