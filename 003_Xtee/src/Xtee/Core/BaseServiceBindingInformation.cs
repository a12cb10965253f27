/*
 * Immutable holder pairing a WSDL binding name with its port type and one operation name; the
 * values are set once in the constructor and exposed only through read-only properties.
 */
using System.Xml;

namespace Xtee.Core
{
    public class BaseServiceBindingInformation
    {
        private string operationName;
        private string bindingName;
        private XmlQualifiedName portType;

        /// <summary>
        /// Arguments are stored exactly as given, with no null checks.
        /// </summary>
        public BaseServiceBindingInformation(string bindingName, XmlQualifiedName portType, string operationName)
        {
            this.bindingName = bindingName;
            this.portType = portType;
            this.operationName = operationName;
        }

        public string OperationName
        {
            get { return operationName; }
        }

        public string BindingName
        {
            get { return bindingName; }
        }

        public XmlQualifiedName PortType
        {
            get { return portType; }
        }
    }
}
