/*
 * Maps an AllowedMethodsInputHeader object to XML and back. WriteXml emits the client, service,
 * userId, id and protocolVersion elements in the xroad.xsd namespace, in that fixed order. It
 * hands the two identifier values to nested serializers chosen from runtime metadata and converts
 * the three strings through XsdString. ReadXml walks the child elements in whatever order they
 * arrive and assigns each one into the same object held in clazz, so one serializer instance is
 * bound to one header. On write every element is required; on read an absent element simply leaves
 * its property as it was.
 */
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core;
using Xtee.Core.Schema;
using Xtee.Core.Exceptions;
using Xtee.Core.Attributes;
using Xtee.Core.Types;
using System;

namespace Metadata.Xroad.Eu.Headers {
    /// <summary>
    /// Ties the schema type name and namespace to the AllowedMethodsInputHeader class this
    /// serializer handles.
    /// </summary>
    [XmlType(Name="allowedMethodsInputHeader", Namespace="http://metadata.x-road.eu/", Target=typeof(AllowedMethodsInputHeader)) ]
	public class AllowedMethodsInputHeaderSerializer : AbstractXteeSerializable {
		/// <summary>
		/// The header written from and read into; ReadXml sets its properties in place rather than
		/// building a new object.
		/// </summary>
		protected AllowedMethodsInputHeader clazz;
		 public AllowedMethodsInputHeaderSerializer(AllowedMethodsInputHeader clazz) {
			this.clazz = clazz;
		}
		public override void WriteXmlAttributes (IXteeXmlWriter Writer) {
			base.WriteXmlAttributes(Writer);
		}
		public override void WriteXml(IXteeXmlWriter Writer) {
			base. WriteXml(Writer);
			// The start tag is written before the null check, so a null Client throws with this
			// element still open in the writer.
			Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "client", "http://x-road.eu/xsd/xroad.xsd");
			if(clazz.Client != null) {
				SerializationMetadata mdClient = GetMetaData(clazz.Client);
				// The type attribute is written only when ShouldWriteTypeAttribute, given the
				// declared client identifier type and the runtime type, asks for it. It has to
				// precede the nested output so it lands on the client start tag.
				if (ShouldWriteTypeAttribute(typeof(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType), clazz.Client.GetType())) {
					Writer.WriteTypeAttribute(mdClient.TypeQualifiedName.Namespace, mdClient.TypeQualifiedName.Name);
				}
				AbstractXteeSerializable serializerClient = mdClient.NewSerializer(clazz.Client);
				// Nested attributes are written first, while the start tag can still take them,
				// and the nested content follows.
				serializerClient.WriteXmlAttributes(Writer);
				serializerClient.WriteXml(Writer);
			} else {
				throw new NillableNotAllowedException("Nullable is not allowed for element : Client");
			}
			Writer.WriteEndElement();
			Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "service", "http://x-road.eu/xsd/xroad.xsd");
			if(clazz.Service != null) {
				SerializationMetadata mdService = GetMetaData(clazz.Service);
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
			// One recognised child is consumed per pass. The first unknown local name, including
			// the parent's end tag, ends the loop and leaves the reader there for the caller.
			// Matching is on local name only, order is free, and a repeated element overwrites the
			// earlier value.
			while(true) {
				if((Reader.LocalName == "client")) {
					if(Reader.IsElementNil()) {
						throw new NillableNotAllowedException(">>>client");
					}
					// The entity is created and assigned before its content is read, so even an
					// empty client element yields a non-null Client.
					SerializationMetadata mdClient = this.GetMetaData<global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType>(Reader, "XRoadClientIdentifierType", "http://x-road.eu/xsd/identifiers");
					clazz.Client = mdClient.NewEntity<global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType>();
					if(!Reader.IsEmptyElement) {
						AbstractXteeSerializable deserializerClient = mdClient.NewSerializer(clazz.Client);
						// Attributes are read while the reader sits on the start tag;
						// ReadStartElement then steps inside for the nested ReadXml, and
						// ReadEndElement consumes the closing tag.
						deserializerClient.ReadXmlAttributes(Reader);
						Reader.ReadStartElement("client", "http://x-road.eu/xsd/xroad.xsd");
						deserializerClient.ReadXml(Reader);
						Reader.ReadEndElement();
					} else {
						// A self-closing element has no end tag to consume, so Skip moves past it
						// and the identifier keeps whatever state NewEntity gave it.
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
					// ReadElementString consumes the whole element, start to end, so the next pass
					// starts on the following sibling.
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
