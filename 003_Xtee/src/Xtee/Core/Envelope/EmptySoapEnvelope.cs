using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;
using Xtee.Core.Types;
using System.Linq;
using System.Xml;
using Metadata.Xroad.Eu.Headers;

namespace Xtee.Core.Envelope 
{
	public class EmptySoapEnvelope : SoapEnvelope, IEmptySoapEnvelope 
	{
	    public EmptySoapEnvelope()
        {
        }
    }

	[XmlType(Name="EmptyEnvelope", Namespace="http://producers.kis.xtee.riik.ee/producer/kis", Target=typeof(EmptySoapEnvelope))]
	public class EmptySoapEnvelopeSerializer : AbstractXteeSerializable 
	{
		private readonly IEmptySoapEnvelope clazz;

		public EmptySoapEnvelopeSerializer(IEmptySoapEnvelope clazz) 
		{
			this.clazz = clazz;
		}
        public EmptySoapEnvelopeSerializer():this(new EmptySoapEnvelope())
        {
        }
		

		public override void ReadXml(IXteeXmlReader Reader) 
		{
			base.ReadXml(Reader);

			this.clazz.Header = new StandardHeader();

			if (Reader.LocalName == "Header")
			{
				if ( Reader.IsElementNil() )
				{
					throw new NillableNotAllowedException(">>Envelope>Header");
				}
				else 
				{
					if (!Reader.IsEmptyElement)
					{
						Reader.ReadStartElement("Header", "http://schemas.xmlsoap.org/soap/envelope/");
						if (Reader.NamespaceURI == "http://x-road.ee/xsd/x-road.xsd")
						{
							this.clazz.Header = new XRoadStandardHeader();
						}
						if (Reader.NamespaceURI == "http://x-road.eu/xsd/xroad.xsd")
						{
							// X-Road 4.0: client, service, userId, id and protocolVersion are read into a
							// header of those fields (ListMethodsInputHeader's); other children are skipped.
							var header = new ListMethodsInputHeader();
							this.clazz.Header = header;
							var headerSerializer = new ListMethodsInputHeaderSerializer(header);
							while (Reader.NodeType == XmlNodeType.Element)
							{
								headerSerializer.ReadXml(Reader);
								if (Reader.NodeType == XmlNodeType.Element) Reader.Skip();
							}
						}
						else
						{
							base.GetMetaData(this.clazz.Header).NewSerializer(this.clazz.Header).ReadXml(Reader);
						}
						Reader.ReadEndElement();
					}
					else 
					{
						Reader.Skip();
					}
				}
			}
			if ((Reader.LocalName == "Body") && (Reader.NamespaceURI == "http://schemas.xmlsoap.org/soap/envelope/"))
			{
				if ( !Reader.IsElementNil() )
				{
					if (!Reader.IsEmptyElement)
					{
						Reader.ReadStartElement("Body", "http://schemas.xmlsoap.org/soap/envelope/");
						if (Reader.LocalName == "listMethods")
						{
							this.clazz.Body = new ListMethodsRequest();
						}
						else
						{
							this.clazz.Body = new EmptyBody();
						}
					}
				}
			}
			else
			{
				throw new UnExpectedElementException(">>Envelope>Body", new XmlQualifiedName(Reader.LocalName, Reader.NamespaceURI).ToString());
			}
		}
	}
}
