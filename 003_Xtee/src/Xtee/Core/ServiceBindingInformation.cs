using System.Xml;

namespace Xtee.Core
{
    /// <summary>
    /// Adds version and producer to a binding entry, mainly for its text form.
    /// </summary>
    public class ServiceBindingInformation : BaseServiceBindingInformation
    {


        public ServiceBindingInformation(string bindingName,
                                         XmlQualifiedName portType,
                                         string version,
                                         string producer,
                                         string operationName) : base(bindingName, portType, operationName)
        {
            Version = version;
            Producer = producer;
        }
        /// <summary>
        /// The constructor always assigns, so a null argument replaces this empty default.
        /// </summary>
        private string _version = string.Empty;

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version
        {
            get { return _version; }
            private set
            {
                _version = value;
            }
        }

        private string _producer = string.Empty;

        /// <summary>
        /// Gets the producer.
        /// </summary>
        /// <value>The producer.</value>
        public string Producer
        {
            get { return _producer; }
            private set
            {
                _producer = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Producer "p", operation "op" and version "v1" give "p.op.v1". An empty or null
            // version gives "p.op" with no trailing dot.
            return Producer + "." + (string.IsNullOrEmpty(Version) ? OperationName : OperationName + ".") + Version;
        }
    }
}
