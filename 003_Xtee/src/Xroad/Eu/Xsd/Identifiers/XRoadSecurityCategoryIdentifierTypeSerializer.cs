/*
 * Converts the security category identifier type to and from XML: the required objectType
 * attribute, then xRoadInstance and securityCategoryCode, both required and in that order. Writing
 * emits the attribute first and then the two elements, throwing for any null value. Reading
 * requires the attribute and accepts the two elements only in the order they were written. Each
 * method calls its base method before touching the wrapped object.
 */
using System;

namespace Xroad.Eu.Xsd.Identifiers {
    using System.Xml.Schema;
    using Xtee.Core;
    using Xtee.Core.Attributes;
    using Xtee.Core.Types;
    using Xtee.Core.Schema;
    using Xtee.Core.Exceptions;

    [XmlType(Name = "XRoadSecurityCategoryIdentifierType", Namespace = "http://x-road.eu/xsd/identifiers", Target = typeof(XRoadSecurityCategoryIdentifierType))]
    public class XRoadSecurityCategoryIdentifierTypeSerializer : AbstractXteeSerializable
	{

			/// <summary>
			/// The identifier whose XRoadInstance and SecurityCategoryCode are written out or
			/// filled in on read.
			/// </summary>
			protected XRoadSecurityCategoryIdentifierType clazz;

			public XRoadSecurityCategoryIdentifierTypeSerializer(XRoadSecurityCategoryIdentifierType clazz)
			{
				this.clazz = clazz;
			}
			public override void WriteXmlAttributes(IXteeXmlWriter Writer) {
				base.WriteXmlAttributes(Writer);
				if (clazz.ObjectType == null) {
					throw new AttributeRequiredException(">>XRoadSecurityCategoryIdentifierType>objectType");
				}
        		Writer.WriteAttributeString(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "objectType", "http://x-road.eu/xsd/identifiers", new XRoadObjectType((String) clazz.ObjectType).ToString());
			}


			public override void WriteXml(IXteeXmlWriter Writer) {
				base.WriteXml(Writer);
        		// This identifier carries no member fields: the instance element is followed
        		// directly by the category code.
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "xRoadInstance", "http://x-road.eu/xsd/identifiers");
				if (clazz.XRoadInstance == null) {
					throw new NillableNotAllowedException("Nullable is not allowed for element : XRoadInstance");
				}
				Writer.WriteString(new XsdString((String) clazz.XRoadInstance).ToString());
		        Writer.WriteEndElement();
        		// securityCategoryCode must come second, and ReadXml rejects it in first position
        		// because it expects xRoadInstance there.
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "securityCategoryCode", "http://x-road.eu/xsd/identifiers");
				if (clazz.SecurityCategoryCode == null) {
					throw new NillableNotAllowedException("Nullable is not allowed for element : SecurityCategoryCode");
				}
				Writer.WriteString(new XsdString((String) clazz.SecurityCategoryCode).ToString());
		        Writer.WriteEndElement();
			}


			public override void ReadXmlAttributes(IXteeXmlReader Reader) {
				base.ReadXmlAttributes(Reader);
				String val_objectType = Reader.GetAttribute("objectType", "http://x-road.eu/xsd/identifiers");
				if (val_objectType != null) {
					clazz.ObjectType = new XRoadObjectType(val_objectType);
				} else {
					throw new AttributeRequiredException(">>XRoadSecurityCategoryIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Reads exactly two elements, and nothing after securityCategoryCode is consumed, so
			/// any element that follows is left for the caller.
			/// </summary>
			public override void ReadXml(IXteeXmlReader Reader) {
				base.ReadXml(Reader);
				if (Reader.LocalName == "xRoadInstance") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>xRoadInstance");
					}
					clazz.XRoadInstance = new XsdString(Reader.ReadElementString("xRoadInstance", "http://x-road.eu/xsd/identifiers")).Value;
				} else {
					throw new UnExpectedElementException(">>>xRoadInstance", Reader.LocalName);
				}
				if (Reader.LocalName == "securityCategoryCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>securityCategoryCode");
					}
					clazz.SecurityCategoryCode = new XsdString(Reader.ReadElementString("securityCategoryCode", "http://x-road.eu/xsd/identifiers")).Value;
				} else {
					throw new UnExpectedElementException(">>>securityCategoryCode", Reader.LocalName);
				}
			}
    }
}
