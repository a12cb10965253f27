/*
 * An XML writer for SOAP messages. It writes elements, attributes, text, raw and CDATA content,
 * and also starts the document, envelope and keha element, writes type and array-type attributes,
 * and links the output MIME message.
 */
using Xtee.Core.Mime.Message;

namespace Xtee.Core
{
    public interface IXteeXmlWriter
    {
        /// <summary>
        /// Looks up the prefix bound to a namespace.
        /// </summary>
        string LookupPrefix(string namespaze);
        void WriteStartElement(string localName);
        void WriteEndElement();
        void Flush();
        void Close();
        void WriteTypeAttribute(string elementNamespace, string elementTypeName);
        void WriteAttributeString(string prefix, string localName, string ns, string value);
        void WriteKehaStart();
        void WriteRaw(string text);
        void WriteString(string text);
        void WriteAttributeString(string localName, string value);
        /// <summary>
        /// Takes the element type name, its namespace and the number of items for an array-type
        /// attribute.
        /// </summary>
        void WriteArrayTypeAttribute(string elementTypeName, string elementNamespace, int elementCount);
        void WriteStartElement(string prefix, string localName, string ns);
        void WriteEnvelopeStart();
        /// <summary>
        /// Text passed here goes into a CDATA section, while WriteString writes ordinary text.
        /// </summary>
        void WriteCDATA(string text);
        void WriteDocumentStart();
        ISoapMessage OutputMessage { get; set; }
        void WriteElementCData(string localName, string ns, string value);
        void WriteElementString(string localName, string value);
    }
}
