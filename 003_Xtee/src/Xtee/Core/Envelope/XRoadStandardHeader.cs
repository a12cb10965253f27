/*
 * Holds the six string fields of the X-Road standard header (consumer, producer, userId, id,
 * service, issue) and moves them to and from XML in the x-road.xsd namespace. XRoadStandardHeader
 * is the plain data holder. It also implements Header.IHeader, whose identifier and protocol
 * fields are separate auto-properties, not mapped onto the strings. XRoadStandardHeaderSerializer
 * wraps any IXRoadStandardHeader. It writes only the non-null fields as child elements in a fixed
 * order, and reads the children in any order, setting the wrapped header's properties in place.
 */
using Xtee.Core.Attributes;
using Xtee.Core.Exceptions;
using Xtee.Core.Schema;
using Xtee.Core.Types;
using System.Linq;
using System.Xml;

namespace Xtee.Core.Envelope
{
    public class XRoadStandardHeader : IXRoadStandardHeader, Header.IHeader
    {
        public XRoadStandardHeader()
        {
        }
        private string __consumer;
        private string __producer;
        private string __userId;
        private string __id;
        private string __service;
        private string __issue;
        /// <summary>
        /// Any argument may be null; the serializer then leaves out that element.
        /// </summary>
        public XRoadStandardHeader(string consumer, string producer, string userId, string id, string service, string issue)
        {
            this.__consumer = consumer;
            this.__producer = producer;
            this.__userId = userId;
            this.__id = id;
            this.__service = service;
            this.__issue = issue;
        }
        /// <summary>
        /// Copies the six string values only; the Header.IHeader auto-properties of the new header
        /// start as null.
        /// </summary>
        protected XRoadStandardHeader(IXRoadStandardHeader hdrstd)
        {
            this.__consumer = hdrstd.Consumer;
            this.__producer = hdrstd.Producer;
            this.__userId = hdrstd.UserId;
            this.__id = hdrstd.Id;
            this.__service = hdrstd.Service;
            this.__issue = hdrstd.Issue;
        }
        public virtual string Consumer
        {
            get
            {
                return this.__consumer;
            }
            set
            {
                this.__consumer = value;
            }
        }
        public virtual string Producer
        {
            get
            {
                return this.__producer;
            }
            set
            {
                this.__producer = value;
            }
        }
        public virtual string UserId
        {
            get
            {
                return this.__userId;
            }
            set
            {
                this.__userId = value;
            }
        }
        public virtual string Id
        {
            get
            {
                return this.__id;
            }
            set
            {
                this.__id = value;
            }
        }
        public virtual string Service
        {
            get
            {
                return this.__service;
            }
            set
            {
                this.__service = value;
            }
        }
        public virtual string Issue
        {
            get
            {
                return this.__issue;
            }
            set
            {
                this.__issue = value;
            }
        }
        /// <summary>
        /// Stored apart from the string fields: setting Client or this Service changes neither
        /// Consumer nor the string Service, and the reverse holds too.
        /// </summary>
        Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType Header.IHeader.Client { get; set; }
        Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType Header.IHeader.Service { get; set; }
        string Header.IHeader.ProtocolVersion { get; set; }
        /// <summary>
        /// Through IHeader the service name is the string Service property, not the identifier
        /// above.
        /// </summary>
        string Header.IHeader.GetServiceName() { return Service; }
        string Header.IHeader.GetUserId() { return UserId; }
    }

    [XmlType(Name = "StandardHeader", Namespace = "http://x-road.ee/xsd/x-road.xsd", Target = typeof(XRoadStandardHeader))]
    public class XRoadStandardHeaderSerializer : AbstractXteeSerializable
    {
        /// <summary>
        /// The header being written or read; ReadXml assigns its properties directly.
        /// </summary>
        protected IXRoadStandardHeader clazz;

        public XRoadStandardHeaderSerializer(IXRoadStandardHeader clazz)
        {
            this.clazz = clazz;
        }

        /// <summary>
        /// Runs after base.WriteXml. A null field produces no element, while an empty string still
        /// produces an empty element.
        /// </summary>
        public override void WriteXml(IXteeXmlWriter Writer)
        {
            base.WriteXml(Writer);
            if (clazz.Consumer != null)
            {
                // Elements always go out in the order consumer, producer, userId, id, service,
                // issue, whatever order they were read in.
                Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.ee/xsd/x-road.xsd"), "consumer", "http://x-road.ee/xsd/x-road.xsd");
                Writer.WriteString(new XsdString(clazz.Consumer).ToString());
                Writer.WriteEndElement();
            }
            if (clazz.Producer != null)
            {
                Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.ee/xsd/x-road.xsd"), "producer", "http://x-road.ee/xsd/x-road.xsd");
                Writer.WriteString(new XsdString(clazz.Producer).ToString());
                Writer.WriteEndElement();
            }
            if (clazz.UserId != null)
            {
                Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.ee/xsd/x-road.xsd"), "userId", "http://x-road.ee/xsd/x-road.xsd");
                Writer.WriteString(new XsdString(clazz.UserId).ToString());
                Writer.WriteEndElement();
            }
            if (clazz.Id != null)
            {
                Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.ee/xsd/x-road.xsd"), "id", "http://x-road.ee/xsd/x-road.xsd");
                Writer.WriteString(new XsdString(clazz.Id).ToString());
                Writer.WriteEndElement();
            }
            if (clazz.Service != null)
            {
                Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.ee/xsd/x-road.xsd"), "service", "http://x-road.ee/xsd/x-road.xsd");
                Writer.WriteString(new XsdString(clazz.Service).ToString());
                Writer.WriteEndElement();
            }
            if (clazz.Issue != null)
            {
                Writer.WriteStartElement(Writer.LookupPrefix("http://x-road.ee/xsd/x-road.xsd"), "issue", "http://x-road.ee/xsd/x-road.xsd");
                Writer.WriteString(new XsdString(clazz.Issue).ToString());
                Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Loops until the reader stands on an end element, and leaves that end element for the
        /// caller to consume.
        /// </summary>
        public override void ReadXml(IXteeXmlReader Reader)
        {
            base.ReadXml(Reader);
            for (; Reader.NodeType != XmlNodeType.EndElement; )
            {

                // A nil or empty child is skipped, so its field keeps its earlier value instead of
                // becoming an empty string. Example: <userId/> leaves UserId as it was.
                if (Reader.IsElementNil() || Reader.IsEmptyElement)
                {
                    Reader.Skip();
                    continue;
                }

                // Only the local name selects the case; the namespace is passed on to
                // ReadElementString.
                switch (Reader.LocalName)
                {
                    case "consumer":

                        // The loop relies on ReadElementString moving the reader past the element;
                        // otherwise the end-element test would never be reached.
                        clazz.Consumer = new XsdString(Reader.ReadElementString("consumer", "http://x-road.ee/xsd/x-road.xsd")).Value;

                        break;
                    case "producer":

                        clazz.Producer = new XsdString(Reader.ReadElementString("producer", "http://x-road.ee/xsd/x-road.xsd")).Value;

                        break;
                    case "userId":

                        clazz.UserId = new XsdString(Reader.ReadElementString("userId", "http://x-road.ee/xsd/x-road.xsd")).Value;

                        break;
                    case "id":

                        clazz.Id = new XsdString(Reader.ReadElementString("id", "http://x-road.ee/xsd/x-road.xsd")).Value;

                        break;
                    case "service":

                        clazz.Service = new XsdString(Reader.ReadElementString("service", "http://x-road.ee/xsd/x-road.xsd")).Value;

                        break;
                    case "issue":

                        clazz.Issue = new XsdString(Reader.ReadElementString("issue", "http://x-road.ee/xsd/x-road.xsd")).Value;

                        // Here continue has the same effect as break: both lead to the next loop
                        // test.
                        continue;
                    default:

                        // Unknown children are skipped whole, so extra header elements do not stop
                        // the read.
                        Reader.Skip();

                        break;
                }
            }
        }
    }
}
