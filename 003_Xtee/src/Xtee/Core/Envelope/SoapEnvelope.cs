using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xtee.Core.Adapter.Service.Config;

namespace Xtee.Core.Envelope
{
    /// <summary>
    /// A SOAP 1.1 envelope as XteeSerializer writes and reads it: the header object (or the
    /// header as it was read, HeaderStream), the body object inside the operation element
    /// &lt;prefix:OperationName&gt; (or a Fault), and the namespaces declared on the Envelope.
    /// </summary>
    public class SoapEnvelope : ISoapEnvelope
    {
        private bool? isRequestEnvelope;

        public SoapEnvelope()
        {
            OtherNamespaceDeclarations = new List<XmlQualifiedName>();
        }

        public SoapEnvelope(string operationName, Header.IHeader header)
            : this()
        {
            OperationName = operationName;
            Header = header;
        }

        /// <param name="targetNamespace">Name is the prefix, Namespace the operation element's namespace</param>
        /// <param name="otherNamespaceDeclarations">more prefixes (Name) declared on the Envelope</param>
        public SoapEnvelope(XmlQualifiedName targetNamespace, List<XmlQualifiedName> otherNamespaceDeclarations, string operationName, Header.IHeader header, object body)
            : this(operationName, header)
        {
            TargetNamespace = targetNamespace;
            OtherNamespaceDeclarations = otherNamespaceDeclarations ?? new List<XmlQualifiedName>();
            Body = body;
        }

        public Header.IHeader Header { get; set; }

        /// <summary>
        /// The SOAP-ENV:Header element as read (with the Envelope's namespace declarations). When
        /// set, it is written back as it is instead of Header.
        /// </summary>
        public MemoryStream HeaderStream { get; set; }

        public object Body { get; set; }

        public string OperationName { get; set; }

        /// <summary>
        /// Name = prefix, Namespace = the operation element's namespace.
        /// </summary>
        public XmlQualifiedName TargetNamespace { get; set; }

        public List<XmlQualifiedName> OtherNamespaceDeclarations { get; set; }

        /// <summary>
        /// TargetNamespace's namespace; setting it keeps the prefix (or uses "tns").
        /// </summary>
        public string TargetNamespaceURI
        {
            get { return TargetNamespace == null ? null : TargetNamespace.Namespace; }
            set
            {
                var prefix = TargetNamespace == null || string.IsNullOrEmpty(TargetNamespace.Name) ? "tns" : TargetNamespace.Name;
                TargetNamespace = value == null ? null : new XmlQualifiedName(prefix, value);
            }
        }

        /// <summary>
        /// Files sent or received as attachments with this envelope.
        /// </summary>
        public MultipartFile[] Attachments { get; set; }

        /// <summary>
        /// The service the header names (X-Road 4.0 Service identifier), or null.
        /// </summary>
        public IXteeOperationInfo Operation
        {
            get
            {
                if (Header == null || Header.Service == null) return null;
                return XteeOperationConfigElement.Parse(Header.Service);
            }
        }

        /// <summary>
        /// As read (the operation registry tells a request from a response); otherwise an operation
        /// name that does not end in "Response".
        /// </summary>
        public bool IsRequestEnvelope
        {
            get
            {
                if (isRequestEnvelope.HasValue) return isRequestEnvelope.Value;
                return OperationName == null || !OperationName.EndsWith("Response");
            }
            set { isRequestEnvelope = value; }
        }
    }
}
