/*
 * StandardHeader holds the X-tee v2 header values as settable properties and presents them through
 * three header interfaces. Some interface members map onto its own fields: the user id comes from
 * Isikukood and the service name from Nimi. StandardHeaderSerializer wraps any IStandardHeader.
 * Its WriteXml emits the values as elements in one namespace, and its ReadXml assigns the parsed
 * values back onto that same wrapped instance.
 */
using System;
using System.Xml;
using Xtee.Core.Attributes;
using Xtee.Core.Schema;
using Xtee.Core.Types;

namespace Xtee.Core.Envelope
{
    /// <summary>
    /// The IHeader and Header.IHeader members are implemented explicitly, so they are reachable
    /// only through a reference typed as that interface.
    /// </summary>
    public class StandardHeader : IStandardHeader, IHeader, Header.IHeader
    {
        private string __asutus;
        private string __andmekogu;
        private string __isikukood;
        private string __id;
        private string __nimi;
        private string __toimik;
        private string __allasutus;
        private string __amet;
        private string __ametniknimi;
        private string __autentija;
        /// <summary>
        /// A null timestamp means the serializer writes no timestamp element.
        /// </summary>
        private DateTime? __timestamp;

        public StandardHeader()
        { }

        /// <summary>
        /// The ametnik argument is absent from this overload, so it forwards null for both Ametnik
        /// and Timestamp.
        /// </summary>
        public StandardHeader(string asutus, string andmekogu, string isikukood, string id, string nimi, string toimik, string allasutus, string amet, string ametniknimi, string autentija)
            : this(asutus, andmekogu, isikukood, null, id, nimi, toimik, allasutus, amet, ametniknimi, autentija, null)
        { }

        /// <summary>
        /// This overload forwards a null timestamp.
        /// </summary>
        public StandardHeader(string asutus, string andmekogu, string isikukood, string ametnik, string id, string nimi, string toimik, string allasutus, string amet, string ametniknimi, string autentija)
            : this(asutus, andmekogu, isikukood, ametnik, id, nimi, toimik, allasutus, amet, ametniknimi, autentija, null)
        { }

        /// <summary>
        /// Ametnik has no backing field here and is stored through its auto-property, unlike the
        /// other values.
        /// </summary>
        public StandardHeader(string asutus, string andmekogu, string isikukood, string ametnik, string id, string nimi, string toimik, string allasutus, string amet, string ametniknimi, string autentija, DateTime? timestamp)
        {
            this.__asutus = asutus;
            this.__andmekogu = andmekogu;
            this.__isikukood = isikukood;
            this.__id = id;
            this.__nimi = nimi;
            this.__toimik = toimik;
            this.__allasutus = allasutus;
            this.__amet = amet;
            this.__ametniknimi = ametniknimi;
            this.__autentija = autentija;
            this.__timestamp = timestamp;
            this.Ametnik = ametnik;
        }

        /// <summary>
        /// This copies every IStandardHeader member, Ametnik and Timestamp included. It does not
        /// copy the Header.IHeader Client, Service or ProtocolVersion values, so those start unset
        /// on the copy. A null argument throws on the first read.
        /// </summary>
        public StandardHeader(IStandardHeader StandardHeader)
        {
            this.__asutus = StandardHeader.Asutus;
            this.__andmekogu = StandardHeader.Andmekogu;
            this.__isikukood = StandardHeader.Isikukood;
            this.__id = StandardHeader.Id;
            this.__nimi = StandardHeader.Nimi;
            this.__toimik = StandardHeader.Toimik;
            this.__allasutus = StandardHeader.Allasutus;
            this.__amet = StandardHeader.Amet;
            this.__ametniknimi = StandardHeader.Ametniknimi;
            this.__autentija = StandardHeader.Autentija;
            this.__timestamp = StandardHeader.Timestamp;
            this.Ametnik = StandardHeader.Ametnik;
        }

        public virtual string Asutus
        {
            get { return this.__asutus; }
            set { this.__asutus = value; }
        }
        public virtual string Andmekogu
        {
            get { return this.__andmekogu; }
            set { this.__andmekogu = value; }
        }
        public virtual string Isikukood
        {
            get { return this.__isikukood; }
            set { this.__isikukood = value; }
        }
        public virtual string Id
        {
            get { return this.__id; }
            set { this.__id = value; }
        }
        public virtual string Nimi
        {
            get { return this.__nimi; }
            set { this.__nimi = value; }
        }
        public virtual string Toimik
        {
            get { return this.__toimik; }
            set { this.__toimik = value; }
        }
        public virtual string Allasutus
        {
            get { return this.__allasutus; }
            set { this.__allasutus = value; }
        }
        public virtual string Amet
        {
            get { return this.__amet; }
            set { this.__amet = value; }
        }
        public virtual string Ametniknimi
        {
            get { return this.__ametniknimi; }
            set { this.__ametniknimi = value; }
        }
        public virtual string Autentija
        {
            get { return this.__autentija; }
            set { this.__autentija = value; }
        }
        public virtual DateTime? Timestamp
        {
            get { return this.__timestamp; }
            set { this.__timestamp = value; }
        }

        /// <summary>
        /// Unlike the other header values, Ametnik is not virtual.
        /// </summary>
        public string Ametnik
        {
            get;
            set;
        }

        /// <summary>
        /// The read-only user id is the Isikukood value, and IHeader.Service below returns Nimi.
        /// </summary>
        string IHeader.UserId
        {
            get { return Isikukood; }
        }

        string IHeader.Service
        {
            get { return Nimi; }
        }

        /// <summary>
        /// These three are plain auto-properties with their own storage. No constructor sets them,
        /// and the serializer neither reads nor writes them.
        /// </summary>
        Xroad.Eu.Xsd.Identifiers.XRoadClientIdentifierType Header.IHeader.Client { get; set; }
        Xroad.Eu.Xsd.Identifiers.XRoadServiceIdentifierType Header.IHeader.Service { get; set; }
        string Header.IHeader.ProtocolVersion { get; set; }
        /// <summary>
        /// The same Nimi and Isikukood mapping as the IHeader members above, exposed as methods.
        /// </summary>
        string Header.IHeader.GetServiceName() { return Nimi; }
        string Header.IHeader.GetUserId() { return Isikukood; }
    }

    /// <summary>
    /// Serializer of the old xtee.xsd header (X-tee v2: asutus, andmekogu, isikukood, ...). Writes
    /// the fields that are set, in schema order; reads them in any order and skips the children
    /// it does not know, stopping at the end of the header.
    /// </summary>
    [XmlType(Name = "StandardHeader", Namespace = "http://x-tee.riik.ee/xsd/xtee.xsd", Target = typeof(StandardHeader))]
    public class StandardHeaderSerializer : AbstractXteeSerializable
    {
        private const string Ns = "http://x-tee.riik.ee/xsd/xtee.xsd";

        /// <summary>
        /// ReadXml mutates this object in place, so the caller's instance receives the parsed
        /// values.
        /// </summary>
        protected IStandardHeader clazz;

        public StandardHeaderSerializer(IStandardHeader clazz)
        {
            this.clazz = clazz;
        }

        /// <summary>
        /// The base content is written first, then each field in a fixed order with ametnik between
        /// isikukood and id. A field that is null is left out entirely. An empty string is still
        /// written as an empty element.
        /// </summary>
        public override void WriteXml(IXteeXmlWriter Writer)
        {
            base.WriteXml(Writer);
            WriteField(Writer, "asutus", clazz.Asutus);
            WriteField(Writer, "andmekogu", clazz.Andmekogu);
            WriteField(Writer, "isikukood", clazz.Isikukood);
            WriteField(Writer, "ametnik", clazz.Ametnik);
            WriteField(Writer, "id", clazz.Id);
            WriteField(Writer, "nimi", clazz.Nimi);
            WriteField(Writer, "toimik", clazz.Toimik);
            WriteField(Writer, "allasutus", clazz.Allasutus);
            WriteField(Writer, "amet", clazz.Amet);
            WriteField(Writer, "ametniknimi", clazz.Ametniknimi);
            WriteField(Writer, "autentija", clazz.Autentija);
            // The nullable timestamp is formatted through XsdDateTime and written only when it has
            // a value.
            if (clazz.Timestamp.HasValue)
                WriteField(Writer, "timestamp", new XsdDateTime(clazz.Timestamp.Value).ToString());
        }

        private static void WriteField(IXteeXmlWriter writer, string name, string value)
        {
            if (value == null) return;
            // The prefix already bound to the namespace is reused when one exists; otherwise the
            // element is written with the "xtee" prefix.
            writer.WriteStartElement(writer.LookupPrefix(Ns) ?? "xtee", name, Ns);
            writer.WriteString(new XsdString(value).ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// This parses the children of the current header element until its end tag or end of
        /// input. Every branch must advance the reader, or the loop would never end.
        /// </summary>
        public override void ReadXml(IXteeXmlReader Reader)
        {
            base.ReadXml(Reader);
            while (Reader.NodeType != XmlNodeType.EndElement && !Reader.EOF)
            {
                // Non-element nodes, nil elements and empty elements are skipped. An empty element
                // such as an empty nimi therefore leaves the property's earlier value unchanged
                // rather than setting it to an empty string.
                if (Reader.NodeType != XmlNodeType.Element || Reader.IsElementNil() || Reader.IsEmptyElement)
                {
                    Reader.Skip();
                    continue;
                }
                // Matching is on the local name only, so a child in another namespace with a known
                // name such as id is read as well. A repeated element overwrites the earlier
                // value.
                switch (Reader.LocalName)
                {
                    case "asutus": clazz.Asutus = ReadString(Reader); break;
                    case "andmekogu": clazz.Andmekogu = ReadString(Reader); break;
                    case "isikukood": clazz.Isikukood = ReadString(Reader); break;
                    case "ametnik": clazz.Ametnik = ReadString(Reader); break;
                    case "id": clazz.Id = ReadString(Reader); break;
                    case "nimi": clazz.Nimi = ReadString(Reader); break;
                    case "toimik": clazz.Toimik = ReadString(Reader); break;
                    case "allasutus": clazz.Allasutus = ReadString(Reader); break;
                    case "amet": clazz.Amet = ReadString(Reader); break;
                    case "ametniknimi": clazz.Ametniknimi = ReadString(Reader); break;
                    case "autentija": clazz.Autentija = ReadString(Reader); break;
                    // The text is parsed as an xsd dateTime. The result is assigned through Value,
                    // so a present element always replaces the previous timestamp.
                    case "timestamp": clazz.Timestamp = new XsdDateTime(ReadString(Reader)).Value; break;
                    // Unknown children are skipped whole, including any nested content.
                    default: Reader.Skip(); break;
                }
            }
        }

        /// <summary>
        /// ReadElementString consumes the element through its end tag, which is what moves the loop
        /// forward. It is given the current local name and namespace, so it always matches the
        /// element it is positioned on.
        /// </summary>
        private static string ReadString(IXteeXmlReader reader)
        {
            return new XsdString(reader.ReadElementString(reader.LocalName, reader.NamespaceURI)).Value;
        }
    }
}
