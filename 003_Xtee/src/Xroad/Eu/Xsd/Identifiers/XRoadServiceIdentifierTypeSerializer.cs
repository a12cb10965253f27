/*
 * Converts the service identifier type to and from XML: the required objectType attribute, then
 * xRoadInstance, memberClass, memberCode, an optional subsystemCode, a required serviceCode and an
 * optional serviceVersion. Writing and reading follow that one order, with the attribute methods
 * before the element methods and each method calling its base method first. Required fields throw
 * on null when writing and on nil or a wrong element name when reading. Optional fields are
 * omitted when null and skipped when absent.
 */
using System;

namespace Xroad.Eu.Xsd.Identifiers {
    using System.Xml.Schema;
    using Xtee.Core;
    using Xtee.Core.Attributes;
    using Xtee.Core.Types;
    using Xtee.Core.Schema;
    using Xtee.Core.Exceptions;

    [XmlType(Name = "XRoadServiceIdentifierType", Namespace = "http://x-road.eu/xsd/identifiers", Target = typeof(XRoadServiceIdentifierType))]
    public class XRoadServiceIdentifierTypeSerializer : AbstractXteeSerializable
	{

			/// <summary>
			/// The service identifier written out from and filled in on read.
			/// </summary>
			protected XRoadServiceIdentifierType clazz;

			public XRoadServiceIdentifierTypeSerializer(XRoadServiceIdentifierType clazz)
			{
				this.clazz = clazz;
			}
			public override void WriteXmlAttributes(IXteeXmlWriter Writer) {
				base.WriteXmlAttributes(Writer);
				if (clazz.ObjectType == null) {
					throw new AttributeRequiredException(">>XRoadServiceIdentifierType>objectType");
				}
        		Writer.WriteAttributeString(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "objectType", "http://x-road.eu/xsd/identifiers", new XRoadObjectType((String) clazz.ObjectType).ToString());
			}


			public override void WriteXml(IXteeXmlWriter Writer) {
				base.WriteXml(Writer);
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
				// subsystemCode sits between the member fields and serviceCode, and when null it
				// is left out, giving the shorter form xRoadInstance, memberClass, memberCode,
				// serviceCode.
				if (clazz.SubsystemCode != null) {
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "subsystemCode", "http://x-road.eu/xsd/identifiers");
				Writer.WriteString(new XsdString((String) clazz.SubsystemCode).ToString());
		        Writer.WriteEndElement();
				}
        		// serviceCode is required even though it follows an optional element, so its null
        		// check still applies.
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "serviceCode", "http://x-road.eu/xsd/identifiers");
				if (clazz.ServiceCode == null) {
					throw new NillableNotAllowedException("Nullable is not allowed for element : ServiceCode");
				}
				Writer.WriteString(new XsdString((String) clazz.ServiceCode).ToString());
		        Writer.WriteEndElement();
				// serviceVersion is the last element and is written only when set.
				if (clazz.ServiceVersion != null) {
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "serviceVersion", "http://x-road.eu/xsd/identifiers");
				Writer.WriteString(new XsdString((String) clazz.ServiceVersion).ToString());
		        Writer.WriteEndElement();
				}
			}


			/// <summary>
			/// The attribute is required on read just as on write, so its absence throws before any
			/// element is looked at.
			/// </summary>
			public override void ReadXmlAttributes(IXteeXmlReader Reader) {
				base.ReadXmlAttributes(Reader);
				String val_objectType = Reader.GetAttribute("objectType", "http://x-road.eu/xsd/identifiers");
				if (val_objectType != null) {
					clazz.ObjectType = new XRoadObjectType(val_objectType);
				} else {
					throw new AttributeRequiredException(">>XRoadServiceIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Walks the six possible elements in write order; the required ones throw
			/// UnExpectedElementException on a name mismatch, and the optional ones are passed over
			/// when their name does not match.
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
				// If the element after memberCode is not subsystemCode, SubsystemCode keeps
				// whatever value it had and control moves on to the serviceCode check. Example:
				// memberCode followed directly by serviceCode skips this block and reads
				// serviceCode next.
				if (Reader.LocalName == "subsystemCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>subsystemCode");
					}
					clazz.SubsystemCode = new XsdString(Reader.ReadElementString("subsystemCode", "http://x-road.eu/xsd/identifiers")).Value;
				}
				// serviceCode is required, so finding serviceVersion here, for instance, fails the
				// read instead of skipping the slot.
				if (Reader.LocalName == "serviceCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>serviceCode");
					}
					clazz.ServiceCode = new XsdString(Reader.ReadElementString("serviceCode", "http://x-road.eu/xsd/identifiers")).Value;
				} else {
					throw new UnExpectedElementException(">>>serviceCode", Reader.LocalName);
				}
				// serviceVersion is optional and last; when it is absent, ServiceVersion is left
				// untouched and the read ends.
				if (Reader.LocalName == "serviceVersion") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>serviceVersion");
					}
					clazz.ServiceVersion = new XsdString(Reader.ReadElementString("serviceVersion", "http://x-road.eu/xsd/identifiers")).Value;
				}
			}
    }
}
