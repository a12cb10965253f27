/*
 * Reads and writes a Fault as the SOAP Fault element. Code, string and actor pass through the Xsd
 * wrapper types, and the detail part goes to a pluggable IFaultDetailSerializer. Set must supply
 * that detail serializer before WriteXml or ReadXml runs, or both throw ArgumentException.
 */
using Xtee.Core.Attributes;
using Xtee.Core.Schema;
using Xtee.Core.Types;

namespace Xtee.Core.Envelope
{
    [XmlType(Namespace = "http://schemas.xmlsoap.org/soap/envelope/", Name = "Fault", Target = typeof(Fault))]
    public class FaultSerializer : AbstractXteeSerializable
    {
        protected Fault clazz;
        private IFaultDetailSerializer _faultDetailSerializer;

        public FaultSerializer(Fault clazz)
        {
            this.clazz = clazz;
        }

        public FaultSerializer Set(IFaultDetailSerializer detailSerializer)
        {
            _faultDetailSerializer = detailSerializer;
            return this;
        }

        /// <summary>
        /// The base output is written before the detail serializer check, so a missing serializer
        /// throws after that output has begun.
        /// </summary>
        public override void WriteXml(IXteeXmlWriter Writer)
        {
            base.WriteXml(Writer);
            EnsureDetailSerializer();

            Writer.WriteStartElement("faultcode");
            if(clazz.Faultcode != null)
            {
                Writer.WriteString(new XsdQName(clazz.Faultcode).ToString());
            }
            else
            {
                // A null property becomes an empty element marked xsi:nil="1", and the same rule
                // holds for faultstring and faultactor.
                Writer.WriteAttributeString("xsi", "nil", null, "1");
            }
            Writer.WriteEndElement();

            Writer.WriteStartElement("faultstring");
            if(clazz.Faultstring != null)
            {
                // The fault string is written as CDATA, so markup characters inside it need no
                // escaping.
                Writer.WriteCDATA(new XsdString(clazz.Faultstring).ToString());
            }
            else
            {
                Writer.WriteAttributeString("xsi", "nil", null, "1");
            }
            Writer.WriteEndElement();

            Writer.WriteStartElement("faultactor");
            if(clazz.Faultactor != null)
            {
                Writer.WriteString(new XsdAnyUri(clazz.Faultactor).ToString());
            }
            else
            {
                Writer.WriteAttributeString("xsi", "nil", null, "1");
            }
            Writer.WriteEndElement();

            // The detail element is always written, and the detail serializer decides its content,
            // including a nil mark when Detail is null.
            Writer.WriteStartElement("detail");
            _faultDetailSerializer.Write(clazz.Detail, Writer);
            Writer.WriteEndElement();
        }

        private void EnsureDetailSerializer()
        {
            if(_faultDetailSerializer == null)
            {
                throw new System.ArgumentException("Fault detail serializer expected.");
            }
        }

        public override void ReadXml(IXteeXmlReader Reader)
        {
            EnsureDetailSerializer();

            base.ReadXml(Reader);
            // Loops until the reader reaches the fault's end element. Each branch must advance
            // past one child, and the detail serializer's Read is relied on to consume its whole
            // element for the loop to move on.
            while(!(Reader.NodeType == System.Xml.XmlNodeType.EndElement))
            {
                // Nil or empty children are skipped, so their properties keep whatever values they
                // already had.
                if(Reader.IsElementNil() || Reader.IsEmptyElement)
                {
                    Reader.Skip();
                }
                else
                {
                    switch(Reader.LocalName)
                    {
                        case "faultcode":
                            clazz.Faultcode = new XsdQName(Reader.ReadElementString("faultcode")).Value;
                            break;
                        case "faultstring":
                            clazz.Faultstring = new XsdString(Reader.ReadElementString("faultstring")).Value;
                            break;
                        case "faultactor":
                            clazz.Faultactor = new XsdAnyUri(Reader.ReadElementString("faultactor")).Value;
                            break;
                        // Both "faultdetail" and "detail" are accepted as the detail part, and any
                        // other unknown child is skipped.
                        case "faultdetail":
                            clazz.Detail = _faultDetailSerializer.Read(Reader);
                            break;
                        case "detail":
                            clazz.Detail = _faultDetailSerializer.Read(Reader);
                            break;
                        default:
                            Reader.Skip();
                            break;
                    }
                }
            }
        }
    }
}
