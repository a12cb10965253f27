/*
 * Maps an AllowedMethodsOutputHeader object to XML and back, using the clazz instance as both
 * source and target. WriteXml writes five mandatory elements in the xroad.xsd namespace, in order:
 * client, service, userId, id and protocolVersion. It then writes an optional requestHash.
 * Identifiers go through nested serializers looked up from metadata, and the strings go through
 * XsdString. ReadXml accepts the same six elements in any order, filling clazz as it goes, and
 * stops at the first element it does not recognise. Missing elements on read leave their
 * properties untouched, while a missing mandatory value on write raises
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
    [XmlType(Name="allowedMethodsOutputHeader", Namespace="http://metadata.x-road.eu/", Target=typeof(AllowedMethodsOutputHeader)) ]
	public class AllowedMethodsOutputHeaderSerializer : AbstractXteeSerializable {
		/// <summary>
		/// Shared by both directions: WriteXml only reads its properties, and ReadXml overwrites
		/// them.
		/// </summary>
		protected AllowedMethodsOutputHeader clazz;
		 public AllowedMethodsOutputHeaderSerializer(AllowedMethodsOutputHeader clazz) {
			this.clazz = clazz;
		}
		public override void WriteXmlAttributes (IXteeXmlWriter Writer) {
			base.WriteXmlAttributes(Writer);
		}
		public override void WriteXml(IXteeXmlWriter Writer) {
			base. WriteXml(Writer);
			// Opened before Client is checked, so the exception for a null Client leaves this
			// start tag unclosed in the writer.
			Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "client", "http://x-road.eu/xsd/xroad.xsd");
			if(clazz.Client != null) {
				SerializationMetadata mdClient = GetMetaData(clazz.Client);
				// A type attribute goes out only when ShouldWriteTypeAttribute decides that the
				// runtime type of Client calls for it against the declared identifier type. It is
				// written before the nested serializer so it stays on this start tag.
				if (ShouldWriteTypeAttribute(typeof(global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType), clazz.Client.GetType())) {
					Writer.WriteTypeAttribute(mdClient.TypeQualifiedName.Namespace, mdClient.TypeQualifiedName.Name);
				}
				AbstractXteeSerializable serializerClient = mdClient.NewSerializer(clazz.Client);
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
			// requestHash is the one optional element. When it is null nothing is written for it,
			// with no empty tag and no exception; when present it always follows protocolVersion.
			if(clazz.RequestHash != null) {
				Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/xroad.xsd"), "requestHash", "http://x-road.eu/xsd/xroad.xsd");
				// The element text is whatever RequestHashType's ToString produces.
				Writer.WriteString(clazz.RequestHash.ToString());
				Writer.WriteEndElement();
			}
		}
		public override void ReadXmlAttributes (IXteeXmlReader Reader) {
			base. ReadXmlAttributes(Reader);
		}
		public override void ReadXml(IXteeXmlReader Reader) {
			base.ReadXml (Reader);
			// Each recognised child is consumed and the loop restarts. Anything else, such as the
			// parent's closing tag, breaks out with the reader left on it. A duplicated element
			// replaces the value read before it.
			while(true) {
				if((Reader.LocalName == "client")) {
					if(Reader.IsElementNil()) {
						throw new NillableNotAllowedException(">>>client");
					}
					SerializationMetadata mdClient = this.GetMetaData<global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType>(Reader, "XRoadClientIdentifierType", "http://x-road.eu/xsd/identifiers");
					clazz.Client = mdClient.NewEntity<global::Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType>();
					// For an empty element the freshly created identifier is kept and Skip steps
					// past it. Otherwise attributes are read on the start tag before
					// ReadStartElement moves inside for the nested ReadXml.
					if(!Reader.IsEmptyElement) {
						AbstractXteeSerializable deserializerClient = mdClient.NewSerializer(clazz.Client);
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
					// ReadElementString reads through the end tag, so no separate end-element call
					// is needed.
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
				if((Reader.LocalName == "requestHash")) {
					if(Reader.IsElementNil()) {
						throw new NillableNotAllowedException(">>>requestHash");
					}
					// The raw element text goes straight into the RequestHashType constructor,
					// without the XsdString step used for the other text elements. A nil
					// requestHash is rejected just like a mandatory one.
					clazz.RequestHash = new AllowedMethodsOutputHeader.RequestHashType(Reader.ReadElementString("requestHash", "http://x-road.eu/xsd/xroad.xsd"));
					continue;
				}
				break;
			}
		}
	}
}
