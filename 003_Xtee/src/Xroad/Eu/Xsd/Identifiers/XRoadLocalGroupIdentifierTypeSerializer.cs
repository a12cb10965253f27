/*
 * Converts the local group identifier type to and from XML: a required objectType attribute and
 * exactly one required child, groupCode, in the identifiers namespace. On each side the attribute
 * method goes before the element method, and all four methods call their base method before
 * working on the wrapped object.
 */
using System;

namespace Xroad.Eu.Xsd.Identifiers {
    using System.Xml.Schema;
    using Xtee.Core;
    using Xtee.Core.Attributes;
    using Xtee.Core.Types;
    using Xtee.Core.Schema;
    using Xtee.Core.Exceptions;

    [XmlType(Name = "XRoadLocalGroupIdentifierType", Namespace = "http://x-road.eu/xsd/identifiers", Target = typeof(XRoadLocalGroupIdentifierType))]
    public class XRoadLocalGroupIdentifierTypeSerializer : AbstractXteeSerializable
	{

			/// <summary>
			/// The local group identifier whose ObjectType and GroupCode are written from or filled
			/// in on read.
			/// </summary>
			protected XRoadLocalGroupIdentifierType clazz;

			public XRoadLocalGroupIdentifierTypeSerializer(XRoadLocalGroupIdentifierType clazz)
			{
				this.clazz = clazz;
			}
			/// <summary>
			/// A null ObjectType throws AttributeRequiredException before any attribute is written.
			/// </summary>
			public override void WriteXmlAttributes(IXteeXmlWriter Writer) {
				base.WriteXmlAttributes(Writer);
				if (clazz.ObjectType == null) {
					throw new AttributeRequiredException(">>XRoadLocalGroupIdentifierType>objectType");
				}
        		Writer.WriteAttributeString(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "objectType", "http://x-road.eu/xsd/identifiers", new XRoadObjectType((String) clazz.ObjectType).ToString());
			}


			public override void WriteXml(IXteeXmlWriter Writer) {
				base.WriteXml(Writer);
        		// Unlike in the general identifier, groupCode is required here, so a null
        		// GroupCode throws instead of being left out.
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "groupCode", "http://x-road.eu/xsd/identifiers");
				if (clazz.GroupCode == null) {
					throw new NillableNotAllowedException("Nullable is not allowed for element : GroupCode");
				}
				Writer.WriteString(new XsdString((String) clazz.GroupCode).ToString());
		        Writer.WriteEndElement();
			}


			public override void ReadXmlAttributes(IXteeXmlReader Reader) {
				base.ReadXmlAttributes(Reader);
				String val_objectType = Reader.GetAttribute("objectType", "http://x-road.eu/xsd/identifiers");
				if (val_objectType != null) {
					clazz.ObjectType = new XRoadObjectType(val_objectType);
				} else {
					throw new AttributeRequiredException(">>XRoadLocalGroupIdentifierType>objectType");
				}
			}

			public override void ReadXml(IXteeXmlReader Reader) {
				base.ReadXml(Reader);
				// Any other element name at this point fails the read, since there is no optional
				// element to fall through to.
				if (Reader.LocalName == "groupCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>groupCode");
					}
					clazz.GroupCode = new XsdString(Reader.ReadElementString("groupCode", "http://x-road.eu/xsd/identifiers")).Value;
				} else {
					throw new UnExpectedElementException(">>>groupCode", Reader.LocalName);
				}
			}
    }
}
