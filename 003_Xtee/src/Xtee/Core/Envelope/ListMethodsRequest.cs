using Xtee.Core.Attributes;
using Xtee.Core.Envelope;
using Xtee.Core.Exceptions;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System.Linq;

namespace Xtee.Core.Envelope
{
    public class ListMethodsRequest : IListMethodsRequest
    {
        public ListMethodsRequest()
        {
        }
        private string __keha;
        public ListMethodsRequest(string keha)
        {
            this.__keha = keha;
        }
        protected ListMethodsRequest(IListMethodsRequest listMethodsRequest)
        {
            this.__keha = listMethodsRequest.Keha;
        }
        public virtual string Keha
        {
            get
            {
                return this.__keha;
            }
            set
            {
                this.__keha = value;
            }
        }
    }
    [XmlType(Name = "listMethodsRequest", Namespace = "http://x-tee.riik.ee/xsd/xtee.xsd", Target = typeof(ListMethodsRequest))]
    public class ListMethodsRequestSerializer : AbstractXteeSerializable
    {
        protected IListMethodsRequest clazz;

        public ListMethodsRequestSerializer(IListMethodsRequest clazz)
        {
            this.clazz = clazz;
        }
        public override void WriteXml(IXteeXmlWriter Writer)
        {
            base.WriteXml(Writer);
            if (clazz.Keha != null)
            {
                Writer.WriteStartElement("keha");
                Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema", "string");
                Writer.WriteString(new XsdString(clazz.Keha).ToString());
                Writer.WriteEndElement();
            }
        }

        public override void ReadXml(IXteeXmlReader Reader)
        {
            base.ReadXml(Reader);
            if (Reader.LocalName == "keha")
            {
                if (!Reader.IsElementNil())
                {
                    clazz.Keha = new XsdString(Reader.ReadElementString("keha")).Value;
                }
                else
                {
                    Reader.Skip();
                }
            }
        }
    }
}
