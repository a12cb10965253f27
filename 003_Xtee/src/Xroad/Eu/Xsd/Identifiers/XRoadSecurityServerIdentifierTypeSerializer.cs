/*
 * Converts the security server identifier type to and from XML: the required objectType attribute
 * and four required elements, xRoadInstance, memberClass, memberCode and serverCode, in that
 * order. The write and read sides mirror each other. Every field must be non-null to be written,
 * and present, non-nil and in sequence to be read. Attributes are handled by their own pair of
 * methods, which come before the element methods, and each method calls its base method first.
 */
using System;

namespace Xroad.Eu.Xsd.Identifiers {
    using System.Xml.Schema;
    using Xtee.Core;
    using Xtee.Core.Attributes;
    using Xtee.Core.Types;
    using Xtee.Core.Schema;
    using Xtee.Core.Exceptions;

    [XmlType(Name = "XRoadSecurityServerIdentifierType", Namespace = "http://x-road.eu/xsd/identifiers", Target = typeof(XRoadSecurityServerIdentifierType))]
    public class XRoadSecurityServerIdentifierTypeSerializer : AbstractXteeSerializable
	{

			/// <summary>
			/// The security server identifier these methods write from and fill in on read.
			/// </summary>
			protected XRoadSecurityServerIdentifierType clazz;

			public XRoadSecurityServerIdentifierTypeSerializer(XRoadSecurityServerIdentifierType clazz)
			{
				this.clazz = clazz;
			}
			/// <summary>
			/// Writes objectType, and a null value throws AttributeRequiredException before
			/// anything is written.
			/// </summary>
			public override void WriteXmlAttributes(IXteeXmlWriter Writer) {
				base.WriteXmlAttributes(Writer);
				if (clazz.ObjectType == null) {
					throw new AttributeRequiredException(">>XRoadSecurityServerIdentifierType>objectType");
				}
        		Writer.WriteAttributeString(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "objectType", "http://x-road.eu/xsd/identifiers", new XRoadObjectType((String) clazz.ObjectType).ToString());
			}


			public override void WriteXml(IXteeXmlWriter Writer) {
				base.WriteXml(Writer);
        		// The member fields come before serverCode, the same order the general identifier
        		// uses for its required elements.
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "xRoadInstance", "http://x-road.eu/xsd/identifiers");
				if (clazz.XRoadInstance == null) {
					throw new NillableNotAllowedException("Nullable is not allowed for element : XRoadInstance");
				}
				Writer.WriteString(new XsdString((String) clazz.XRoadInstance).ToString());
		        Writer.WriteEndElement();
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "memberClass", "http://x-road.eu/xsd/identifiers");
				if (clazz.MemberClass == null) {
					throw new NillableNotAllowedException("Nullable is not allowed for element : MemberClass");
				}
				Writer.WriteString(new XsdString((String) clazz.MemberClass).ToString());
		        Writer.WriteEndElement();
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "memberCode", "http://x-road.eu/xsd/identifiers");
				if (clazz.MemberCode == null) {
					throw new NillableNotAllowedException("Nullable is not allowed for element : MemberCode");
				}
				Writer.WriteString(new XsdString((String) clazz.MemberCode).ToString());
		        Writer.WriteEndElement();
        		// serverCode is required here, while the general identifier serializer treats it
        		// as optional and places it last.
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "serverCode", "http://x-road.eu/xsd/identifiers");
				if (clazz.ServerCode == null) {
					throw new NillableNotAllowedException("Nullable is not allowed for element : ServerCode");
				}
				Writer.WriteString(new XsdString((String) clazz.ServerCode).ToString());
		        Writer.WriteEndElement();
			}


			public override void ReadXmlAttributes(IXteeXmlReader Reader) {
				base.ReadXmlAttributes(Reader);
				String val_objectType = Reader.GetAttribute("objectType", "http://x-road.eu/xsd/identifiers");
				if (val_objectType != null) {
					clazz.ObjectType = new XRoadObjectType(val_objectType);
				} else {
					throw new AttributeRequiredException(">>XRoadSecurityServerIdentifierType>objectType");
				}
			}

			/// <summary>
			/// All four elements are required, so each slot either reads the matching element or
			/// throws UnExpectedElementException. For example, a missing memberClass fails with the
			/// name of the element that sits in its place, such as memberCode.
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
				if (Reader.LocalName == "memberClass") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>memberClass");
					}
					clazz.MemberClass = new XsdString(Reader.ReadElementString("memberClass", "http://x-road.eu/xsd/identifiers")).Value;
				} else {
					throw new UnExpectedElementException(">>>memberClass", Reader.LocalName);
				}
				if (Reader.LocalName == "memberCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>memberCode");
					}
					clazz.MemberCode = new XsdString(Reader.ReadElementString("memberCode", "http://x-road.eu/xsd/identifiers")).Value;
				} else {
					throw new UnExpectedElementException(">>>memberCode", Reader.LocalName);
				}
				// serverCode must directly follow memberCode, and no subsystemCode element is
				// accepted between them.
				if (Reader.LocalName == "serverCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>serverCode");
					}
					clazz.ServerCode = new XsdString(Reader.ReadElementString("serverCode", "http://x-road.eu/xsd/identifiers")).Value;
				} else {
					throw new UnExpectedElementException(">>>serverCode", Reader.LocalName);
				}
			}
    }
}
