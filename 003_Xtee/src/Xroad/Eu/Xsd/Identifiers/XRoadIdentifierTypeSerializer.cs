/*
 * Converts the general identifier type to and from XML in the identifiers namespace: an objectType
 * attribute plus up to nine child elements. Writing goes through WriteXmlAttributes and then
 * WriteXml, and reading goes through ReadXmlAttributes and then ReadXml. Each of these calls its
 * base method first and then works on the single wrapped object. Three elements, xRoadInstance,
 * memberClass and memberCode, are required and come first in fixed order. The other six are
 * optional and follow in the order subsystemCode, groupCode, serviceCode, serviceVersion,
 * securityCategoryCode, serverCode, and the reader expects that same order.
 */
using System;

namespace Xroad.Eu.Xsd.Identifiers {
    using System.Xml.Schema;
    using Xtee.Core;
    using Xtee.Core.Attributes;
    using Xtee.Core.Types;
    using Xtee.Core.Schema;
    using Xtee.Core.Exceptions;

    [XmlType(Name = "XRoadIdentifierType", Namespace = "http://x-road.eu/xsd/identifiers", Target = typeof(XRoadIdentifierType))]
    public class XRoadIdentifierTypeSerializer : AbstractXteeSerializable
	{

			/// <summary>
			/// The identifier being serialized; every method here writes from or reads into this
			/// one object, so one serializer instance serves one identifier.
			/// </summary>
			protected XRoadIdentifierType clazz;

			public XRoadIdentifierTypeSerializer(XRoadIdentifierType clazz)
			{
				this.clazz = clazz;
			}
			/// <summary>
			/// Belongs before WriteXml, because an XML writer can only add attributes to the open
			/// element before any of its child content is written.
			/// </summary>
			public override void WriteXmlAttributes(IXteeXmlWriter Writer) {
				base.WriteXmlAttributes(Writer);
				// objectType is a required attribute, so a null value stops the write with
				// AttributeRequiredException instead of emitting the element without it.
				if (clazz.ObjectType == null) {
					throw new AttributeRequiredException(">>XRoadIdentifierType>objectType");
				}
        		// The prefix comes from whatever declaration for the identifiers namespace the
        		// writer has in scope, and the value is passed through XRoadObjectType and written
        		// via its ToString.
        		Writer.WriteAttributeString(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "objectType", "http://x-road.eu/xsd/identifiers", new XRoadObjectType((String) clazz.ObjectType).ToString());
			}


			public override void WriteXml(IXteeXmlWriter Writer) {
				base.WriteXml(Writer);
        		// The three required elements are written unconditionally, and a null value for
        		// any of them raises NillableNotAllowedException.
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
				// Optional elements are omitted entirely when null rather than written empty, so a
				// reader sees them as absent.
				if (clazz.SubsystemCode != null) {
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "subsystemCode", "http://x-road.eu/xsd/identifiers");
				Writer.WriteString(new XsdString((String) clazz.SubsystemCode).ToString());
		        Writer.WriteEndElement();
				}
        		// groupCode, serviceCode, securityCategoryCode and serverCode are optional like
        		// subsystemCode: each kind of identifier carries only its own ones.
				if (clazz.GroupCode != null) {
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "groupCode", "http://x-road.eu/xsd/identifiers");
				Writer.WriteString(new XsdString((String) clazz.GroupCode).ToString());
		        Writer.WriteEndElement();
				}
				if (clazz.ServiceCode != null) {
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "serviceCode", "http://x-road.eu/xsd/identifiers");
				Writer.WriteString(new XsdString((String) clazz.ServiceCode).ToString());
		        Writer.WriteEndElement();
				}
				// serviceVersion follows serviceCode, and this order matters because ReadXml
				// accepts the optional elements only in this same sequence.
				if (clazz.ServiceVersion != null) {
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "serviceVersion", "http://x-road.eu/xsd/identifiers");
				Writer.WriteString(new XsdString((String) clazz.ServiceVersion).ToString());
		        Writer.WriteEndElement();
				}
				if (clazz.SecurityCategoryCode != null) {
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "securityCategoryCode", "http://x-road.eu/xsd/identifiers");
				Writer.WriteString(new XsdString((String) clazz.SecurityCategoryCode).ToString());
		        Writer.WriteEndElement();
				}
				if (clazz.ServerCode != null) {
        		Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.eu/xsd/identifiers"), "serverCode", "http://x-road.eu/xsd/identifiers");
				Writer.WriteString(new XsdString((String) clazz.ServerCode).ToString());
		        Writer.WriteEndElement();
				}
			}


			/// <summary>
			/// Reads objectType from the identifiers namespace; an absent attribute is an error,
			/// matching the write side's requirement.
			/// </summary>
			public override void ReadXmlAttributes(IXteeXmlReader Reader) {
				base.ReadXmlAttributes(Reader);
				String val_objectType = Reader.GetAttribute("objectType", "http://x-road.eu/xsd/identifiers");
				if (val_objectType != null) {
					clazz.ObjectType = new XRoadObjectType(val_objectType);
				} else {
					throw new AttributeRequiredException(">>XRoadIdentifierType>objectType");
				}
			}

			/// <summary>
			/// Consumes child elements in schema order, checking Reader.LocalName before each one,
			/// so each ReadElementString call has to leave the reader on the following element for
			/// the next check to see it.
			/// </summary>
			public override void ReadXml(IXteeXmlReader Reader) {
				base.ReadXml(Reader);
				// A required element with another name in its slot ends the read with
				// UnExpectedElementException, carrying both the expected and the actual name.
				if (Reader.LocalName == "xRoadInstance") {
					// An element marked nil is refused before its text is read, so no property is
					// set from a nil element.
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
				// Optional elements are taken only if the current name matches, and otherwise
				// control falls through to the next candidate. Example: xRoadInstance,
				// memberClass, memberCode, serviceCode, serviceVersion skips the subsystemCode and
				// groupCode blocks, reads serviceCode and serviceVersion, then matches nothing for
				// the last two.
				if (Reader.LocalName == "subsystemCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>subsystemCode");
					}
					clazz.SubsystemCode = new XsdString(Reader.ReadElementString("subsystemCode", "http://x-road.eu/xsd/identifiers")).Value;
				}
				if (Reader.LocalName == "groupCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>groupCode");
					}
					clazz.GroupCode = new XsdString(Reader.ReadElementString("groupCode", "http://x-road.eu/xsd/identifiers")).Value;
				}
				if (Reader.LocalName == "serviceCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>serviceCode");
					}
					clazz.ServiceCode = new XsdString(Reader.ReadElementString("serviceCode", "http://x-road.eu/xsd/identifiers")).Value;
				}
				if (Reader.LocalName == "serviceVersion") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>serviceVersion");
					}
					clazz.ServiceVersion = new XsdString(Reader.ReadElementString("serviceVersion", "http://x-road.eu/xsd/identifiers")).Value;
				}
				if (Reader.LocalName == "securityCategoryCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>securityCategoryCode");
					}
					clazz.SecurityCategoryCode = new XsdString(Reader.ReadElementString("securityCategoryCode", "http://x-road.eu/xsd/identifiers")).Value;
				}
				// An element placed out of this sequence, or one not listed here, is not consumed
				// and stays under the reader for the caller.
				if (Reader.LocalName == "serverCode") {
					if (Reader.IsElementNil())
					{
						throw new NillableNotAllowedException(">>>serverCode");
					}
					clazz.ServerCode = new XsdString(Reader.ReadElementString("serverCode", "http://x-road.eu/xsd/identifiers")).Value;
				}
			}
    }
}
