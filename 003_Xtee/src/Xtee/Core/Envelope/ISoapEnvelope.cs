/*
 * An in-memory SOAP envelope with a typed header and its stream form, a body object, an operation
 * name, namespace declarations, attachments, and a flag for request versus response.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xtee.Core.Adapter.Service.Config;
using Xtee.Core.Envelope.Header;

namespace Xtee.Core.Envelope
{
    public interface ISoapEnvelope
    {
        Header.IHeader Header { get; set; }
        /// <summary>
        /// Keeps the header as a memory stream alongside the typed Header property, so both forms
        /// are available.
        /// </summary>
        MemoryStream HeaderStream { get; set; }
        object Body { get; set; }
        string OperationName { get; set; }
        /// <summary>
        /// The target namespace is stored both as a qualified name and, separately, as a URI
        /// string; each is settable on its own.
        /// </summary>
        XmlQualifiedName TargetNamespace { get; set; }
        List<XmlQualifiedName> OtherNamespaceDeclarations { get; set; }
        string TargetNamespaceURI { get; set; }
        /// <summary>
        /// Read-only, unlike most members here, so only the implementation decides the operation
        /// info.
        /// </summary>
        IXteeOperationInfo Operation { get; }
        bool IsRequestEnvelope { get; }
        /// <summary>
        /// Files sent or received as attachments with this envelope.
        /// </summary>
        MultipartFile[] Attachments { get; set; }
    }
}
