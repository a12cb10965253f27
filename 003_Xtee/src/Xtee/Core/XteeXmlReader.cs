/*
 * Wraps an XmlReader over an XmlSanitizingStream to read SOAP responses, turning SOAP faults met
 * during navigation into exceptions. Every member advances the one shared reader, so each
 * navigation call starts where the previous one left off. MoveToEnvelope steps inside Envelope.
 * MoveToBody steps to Body's first child and throws XteeSoapTechnicalFault if that child is a
 * Fault. MoveToKeha finds keha and throws XteeSoapNonTechnicalFault for a fault inside it unless
 * the settings ignore such faults. XteeXmlReaderSettings carries that flag and an optional detail
 * serializer that replaces the built-in one.
 */
using System;
using System.Xml;
using System.IO;
using Xtee.Core.Exceptions;
using Xtee.Core.Schema;
using System.Security;
using Xtee.Core.Envelope;
using Xtee.Core.Mime.Message;


namespace Xtee.Core
{

    public class XteeXmlReader : IXteeXmlReader, IDisposable
    {
        /// <summary>
        /// The single reader that every member delegates to; Create assigns it.
        /// </summary>
        public XmlReader reader;

        protected XteeXmlReaderSettings readerSettings;

        /// <summary>
        /// Fallback used whenever the settings supply no serializer of their own.
        /// </summary>
        private readonly IFaultDetailSerializer _faultDetailSerializer = new FirstTextContentOrUnprocessedtDetailSerializer();

        private ISoapMessage inputMessage;

        /// <summary>
        /// The settings' fault detail serializer, else the default one.
        /// </summary>
        public IFaultDetailSerializer FaultDetailSerializer
        {
            get
            {
                if (readerSettings != null && readerSettings.FaultDetailSerializer != null)
                    return readerSettings.FaultDetailSerializer;
                return _faultDetailSerializer;
            }
        }

        internal XmlReader InnerReader { get { return reader; } }

        /// <summary>
        /// Method actually used to create the checked version in our XIS
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static IXteeXmlReader Create(Stream stream)
        {
            // Default settings do not ignore non-technical faults, so MoveToKeha throws on them.
            return Create(stream, new XteeXmlReaderSettings(false), null);
        }

        public static IXteeXmlReader Create(Stream stream, XteeXmlReaderSettings readerSettings, ISoapMessage inputMessage)
        {
            XteeXmlReader xteeReader = new XteeXmlReader();
            // Null settings become non-ignoring defaults, which lets MoveToKeha read
            // readerSettings without a null check.
            xteeReader.readerSettings = readerSettings ?? new XteeXmlReaderSettings(false);
            xteeReader.reader = InternalCreate(stream);
            xteeReader.InputMessage = inputMessage;
            return xteeReader;
        }

        internal static XmlReader InternalCreate (Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            // With CloseInput false, disposing this reader leaves the stream open, and the caller
            // still owns it.
            settings.CloseInput = false;
            settings.IgnoreProcessingInstructions = true;
            // Fragment conformance lets reading start on any well-formed fragment rather than
            // requiring a single-rooted document.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            // With character checking off, the reader does not reject characters that are invalid
            // in XML.
            settings.CheckCharacters = false;
            return XmlReader.Create(new XmlSanitizingStream(stream),settings);
        }
        #region Methods

        public bool Read()
        {
            return reader.Read();
        }

        public string LocalName
        {
            get { return reader.LocalName; }
        }

        public string ReadElementString()
        {
            return reader.ReadElementString();
        }

        public void Skip()
        {
            reader.Skip();
        }        

        public void MoveToContent()
        {
            reader.MoveToContent();
        }

        public void ReadEndElement()
        {
            reader.ReadEndElement();
        }
        #endregion

        #region methods of XmlReader
        public XmlNodeType NodeType
        {
            get
            {
                return reader.NodeType;
            }
        }

        public bool EOF
        {
            get
            {
                return reader.EOF;
            }
        }

        public string ReadElementString(string name)
        {
            // Because the current node's own namespace is passed, only the local name is actually
            // checked.
            return reader.ReadElementString(name, reader.NamespaceURI);
        }

        public bool IsEmptyElement
        {
            get { return reader.IsEmptyElement; }
        }

        public void Dispose()
        {
            reader.Dispose();
        }

        public string GetTypeAttribute()
        {
            // Returns the raw xsi:type value with its prefix kept, such as "xsd:string", or null
            // when the attribute is absent.
            return (reader.GetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance"));
        }
        
        /// <summary>
        /// Moves the reader over the Envelope, returns immpediately if we are on soap envelope element.
        /// </summary>
        /// <returns></returns>
        public bool MoveToEnvelope()
        {
            reader.MoveToContent();
            // Returns true after stepping onto Envelope's first child, and false when the content
            // node is not a SOAP Envelope.
            if (reader.LocalName == "Envelope" && reader.NamespaceURI == "http://schemas.xmlsoap.org/soap/envelope/")
            {
                return reader.Read();
            }
            return false;
        }
        public bool IsAtFault()
        {
            return (LocalName == "Fault" && NamespaceURI == "http://schemas.xmlsoap.org/soap/envelope/");
        }
        /// <summary>
        /// Moves the reader inside the body, returns immpediately if we are on soap body element.
        /// </summary>
        /// <returns></returns>
        public bool MoveToBody()
        {
            this.MoveToContent();
            // A response that starts directly at keha has no envelope to enter, so false is
            // returned without moving.
            if (LocalName == "keha") return false;
            if (LocalName == "Body" && NamespaceURI == "http://schemas.xmlsoap.org/soap/envelope/")
            {
                // Step in first: a Fault is Body's child, not Body itself.
                bool read = Read();
                CheckTechFault();
                return read;
            }
            else if (reader.ReadToDescendant("Body", "http://schemas.xmlsoap.org/soap/envelope/")) 
            {
                bool read = Read();
                CheckTechFault();
                return read;
            }
            return false;
        }

        public bool MoveToKeha() 
        {
            // Returns true whenever no fault exception was thrown.
            CheckNonTechFault(readerSettings.IgnoreNonTechnicalFault);
            return true;
        }

        /// <summary>
        /// Checks for technical soap fault.
        /// </summary>
        protected void CheckTechFault()
        {
            if (LocalName == "Fault" && NamespaceURI == "http://schemas.xmlsoap.org/soap/envelope/")//< detail sisse
            {
                // Steps inside Fault so the serializer starts on its children. The exception is
                // thrown after the end tag is consumed, so callers never continue reading from
                // here.
                ReadStartElement(LocalName, reader.NamespaceURI);
                Fault fault = new Fault();
                new FaultSerializer(fault).Set(FaultDetailSerializer).ReadXml(this);
                ReadEndElement();
                throw new XteeSoapTechnicalFault(fault);
            }
        }

        private void CheckNonTechFault(bool ignoreNonTechnicalFault)
        {
            // ReadToFollowing matches the qualified name "keha", so a prefixed element is not
            // matched, and the search can run past any content in between.
            if (reader.LocalName == "keha" || reader.ReadToFollowing("keha"))// liigume keha juurde
            {
                // An empty keha leaves the reader on that element and skips the fault check.
                if (reader.IsEmptyElement) return; //tühja keha jaoks on lubatud approve
                // The fault elements are keha's children, so step in before looking for them; the
                // reader is then left inside keha.
                reader.Read();
                reader.MoveToContent();
                // Detection is left to NonTechnicalFault.ReadNonTechnicalError, which reads from
                // the position just inside keha.
                ReadNonTechnicalFault(ignoreNonTechnicalFault);
            } 
            else
            {
                throw new XteeXmlReaderException("Cannot find SOAP-ENV:Fault or keha node from Soap response!", new Exception());
            }
        }
        private void ReadNonTechnicalFault(bool ignoreNonTechnicalFault) 
        {
            //kehas
            NonTechnicalFault fault = NonTechnicalFault.ReadNonTechnicalError(reader);//tsekib kas fault node on olemas
            // The fault is read either way; the flag only decides whether a found fault is thrown.
            if (!ignoreNonTechnicalFault)
            {
                if (fault.HasFault)
                {
                    throw new XteeSoapNonTechnicalFault(fault);
                }
            }
        }
        public bool HasAttributes
        {
            get
            {
                return reader.HasAttributes;                
            }
        }
        public void ReadStartElement(string startelement)
        {
            // The current node's namespace is passed, so only the local name is checked.
            reader.ReadStartElement(startelement, reader.NamespaceURI);
            if (startelement == "keha")
            {
                // Passes false, so the settings' IgnoreNonTechnicalFault flag has no effect on
                // this path.
                ReadNonTechnicalFault(false);
            }
        }

        public void ReadStartElement(string startelement, string namespaze)
        {
            reader.ReadStartElement(startelement, namespaze);
        }

        public void ReadStartElement()
        {
            reader.ReadStartElement();
        }

        public string NamespaceURI
        {
            get
            {
                return reader.NamespaceURI;
            }
        }

        public string Value
        {
            get
            {
                return reader.Value;
            }
        }

        public bool IsElementNil()
        {
            string nil = reader.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance");
            // Accepts only the lexical true forms "1" and "true"; "0", "false", other casings or a
            // missing attribute all return false.
            if (nil != null && (nil == "1" || nil == "true"))
            {
                return true;
            }
            return false;
        }
        public string GetAttribute(string name)
        {
            return reader.GetAttribute(name);
        }

        public string GetAttribute(string name, string @namespace)
        {
            return reader.GetAttribute(name, @namespace);
        }

        /// <summary>
        /// NameTable implementation of XmlReader
        /// </summary>
        public NameTable NameTable
        {
            get
            {
                return (NameTable)reader.Settings.NameTable;
            }
            set
            {
                reader.Settings.NameTable = value;
            }
        }

        public string LookupNamespace(string prefix)
        {
            return reader.LookupNamespace(prefix);
        }

        #endregion methods of XmlReader
        public string ReadElementString(string name, string ns)
        {
            return reader.ReadElementString(name, ns);
        }
        public ISoapMessage InputMessage
        {
            get
            {
               return inputMessage;
            }
            set { this.inputMessage = value; }
        }

        /// <summary>
        /// Reads current node into memorystream. 
        /// </summary>
        /// <returns></returns>
        public MemoryStream ReadNode() 
        {
            // The caller receives and owns this stream.
            MemoryStream stream = new MemoryStream();
            //Indented output keeps the copied xml readable
            XmlWriterSettings settings = XteeXmlWriter.CreateDefaultSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                // Copies the current node with its whole subtree and leaves the reader positioned
                // after it. Passing false omits default attributes supplied by a schema or DTD.
                writer.WriteNode(this.reader, false);
                writer.Flush();
            }
            // Rewound so the caller reads the copied XML from the start.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
        
    }

    /// <summary>
    /// Options for XteeXmlReader: whether non-technical faults found in keha are thrown, and which
    /// serializer reads fault details.
    /// </summary>
    public class XteeXmlReaderSettings 
    {
        private bool ignoreNonTechnicalFault;

        public XteeXmlReaderSettings(bool ignoreNonTechnicalFault) 
        {
            this.ignoreNonTechnicalFault = ignoreNonTechnicalFault;
        }

        /// <summary>
        /// Sets both the ignore flag and the detail serializer; a null serializer keeps the
        /// reader's default.
        /// </summary>
        public XteeXmlReaderSettings(bool ignoreNonTechnicalFault, IFaultDetailSerializer faultDetailSerializer)
            : this(ignoreNonTechnicalFault)
        {
            FaultDetailSerializer = faultDetailSerializer;
        }

        public bool IgnoreNonTechnicalFault { get { return ignoreNonTechnicalFault; } set { ignoreNonTechnicalFault = value; } }

        /// <summary>
        /// Reads (and writes) the detail of a SOAP Fault; null means the default
        /// FirstTextContentOrUnprocessedtDetailSerializer.
        /// </summary>
        public IFaultDetailSerializer FaultDetailSerializer { get; set; }
    }
}
