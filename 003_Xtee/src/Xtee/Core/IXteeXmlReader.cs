/*
 * An XML reader for SOAP messages. It has XmlReader-like navigation and element reads, plus moves
 * to the envelope, body and keha element, checks for faults and nil elements, and a link to the
 * input MIME message.
 */
using System;
using System.IO;
using System.Xml;
using Xtee.Core.Mime.Message;

namespace Xtee.Core
{
    public interface IXteeXmlReader : IDisposable
    {
        bool Read();
        string LocalName { get; }
        string ReadElementString();
        void Skip();
        void MoveToContent();
        void ReadEndElement();
        XmlNodeType NodeType { get; }
        bool EOF { get; }
        string ReadElementString(string name);
        string ReadElementString(string name, string ns);
        bool IsEmptyElement { get; }
        bool HasAttributes { get; }
        string NamespaceURI { get; }
        string Value { get; }
        /// <summary>
        /// Settable, so a caller can supply its own System.Xml name table.
        /// </summary>
        NameTable NameTable { get; set; }
        string GetTypeAttribute();
        string GetAttribute(string name);
        string GetAttribute(string name, string @namespace);
        /// <summary>
        /// Reports whether the reader is at a fault; the result is a bool that callers branch on.
        /// </summary>
        bool IsAtFault();
        /// <summary>
        /// Each of these moves returns a bool, so callers can tell whether the target element was
        /// reached.
        /// </summary>
        bool MoveToBody();
        bool MoveToEnvelope();
        bool MoveToKeha();
        void ReadStartElement(string startelement);
        void ReadStartElement(string startelement, string namespaze);
        void ReadStartElement();
        bool IsElementNil();
        string LookupNamespace(string prefix);
        ISoapMessage InputMessage { get; set; }
        /// <summary>
        /// Returns the current node's content as a memory stream instead of a string.
        /// </summary>
        MemoryStream ReadNode();
    }
}
