using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Xtee.Core.Envelope 
{
	public class ListMethodsResponse : IListMethodsResponse 
	{
		public ListMethodsResponse()
		{
		}
		private List<string> __keha = new List<string>();
		public ListMethodsResponse(List<string> keha)
		{
			this.__keha = keha;
		}
		protected ListMethodsResponse(IListMethodsResponse listMethodsResponse)
		{
			this.__keha = listMethodsResponse.Keha;
		}
		public virtual List<string> Keha 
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

	[XmlType(Name="listMethodsResponse", Namespace="http://x-tee.riik.ee/xsd/xtee.xsd", Target=typeof(ListMethodsResponse))]
	public class ListMethodsResponseSerializer : AbstractXteeSerializable 
	{
		protected IListMethodsResponse clazz;

		public ListMethodsResponseSerializer(IListMethodsResponse clazz) 
		{
			this.clazz = clazz;
		}
		

		public override void WriteXml(IXteeXmlWriter Writer) 
		{
			base.WriteXml(Writer);
			Writer.WriteStartElement("keha");
			if (clazz.Keha  != null)
			{
				Writer.WriteTypeAttribute("http://schemas.xmlsoap.org/soap/encoding/", "Array");
				// Null items are not written, so they are not counted either.
				Writer.WriteArrayTypeAttribute("string", "http://www.w3.org/2001/XMLSchema", clazz.Keha.Count(item => item != null));
				for (int i = 0; (clazz.Keha != null) && (i < clazz.Keha.Count); i++)
				{
					if (clazz.Keha[i] != null)
					{
						Writer.WriteStartElement("item");
						Writer.WriteTypeAttribute("http://www.w3.org/2001/XMLSchema", "string");
						Writer.WriteString(new XsdString(clazz.Keha[i]).ToString());
						Writer.WriteEndElement();
					}
				}
			}
			else
			{
				Writer.WriteAttributeString("xsi", "nil", null, "1");
			}
			Writer.WriteEndElement();
		}

		public override void ReadXml(IXteeXmlReader Reader) 
		{
			base.ReadXml(Reader);
			if (Reader.LocalName == "keha") 
			{
				if (!Reader.IsElementNil()) 
				{
					clazz.Keha = new List<string>();
					if (!Reader.IsEmptyElement)
					{
						Reader.ReadStartElement("keha");
						while ((Reader.NodeType != XmlNodeType.EndElement) && (Reader.LocalName == "item")) 
						{
							if (!Reader.IsElementNil()) {
								clazz.Keha.Add(new XsdString(Reader.ReadElementString("item")).Value);
							}
							else 
							{
								clazz.Keha.Add(null);
								Reader.Skip();
							}
						}
						Reader.ReadEndElement();
					}
					else 
					{
						Reader.Skip();
					}
				}
				else 
				{
					Reader.Skip();
				}
			}
			else 
			{
				throw new UnExpectedElementException(">>listMethods>keha", Reader.LocalName);
			}
		}
	}
}
