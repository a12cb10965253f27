using System;
using System.Configuration;
using System.IO;
using Xtee.Core.Adapter.Service.Config.Validators;
using Xtee.Core.Config;

namespace Xtee.Core.Client.Config
{
    /// <summary>
    /// The client.configuration section of the application's configuration file, read by
    /// Configuration: the security server's address, the client identity of the header, the call
    /// settings, the mapping assemblies and where messages are stored.
    /// </summary>
    public class ClientConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("proxyURL", IsRequired = false)]
        public string ProxyURL
        {
            get { return (string)this["proxyURL"]; }
            set { this["proxyURL"] = value; }
        }

        [ConfigurationProperty("xRoadInstance", IsRequired = true)]
        public string XRoadInstance
        {
            get { return (string)this["xRoadInstance"]; }
            set { this["xRoadInstance"] = value; }
        }

        [ConfigurationProperty("memberClass", IsRequired = true)]
        public string MemberClass
        {
            get { return (string)this["memberClass"]; }
            set { this["memberClass"] = value; }
        }

        [ConfigurationProperty("memberCode", IsRequired = true)]
        public string MemberCode
        {
            get { return (string)this["memberCode"]; }
            set { this["memberCode"] = value; }
        }

        /// <summary>
        /// Without it the client is a MEMBER, with it a SUBSYSTEM.
        /// </summary>
        [ConfigurationProperty("subsystemCode", IsRequired = false)]
        public string SubsystemCode
        {
            get { return (string)this["subsystemCode"]; }
            set { this["subsystemCode"] = value; }
        }

        [ConfigurationProperty("userId", IsRequired = false)]
        public string UserId
        {
            get { return (string)this["userId"]; }
            set { this["userId"] = value; }
        }

        [ConfigurationProperty("issue", IsRequired = false)]
        public string Issue
        {
            get { return (string)this["issue"]; }
            set { this["issue"] = value; }
        }

        /// <summary>
        /// Milliseconds, as HttpWebRequest.Timeout takes them.
        /// </summary>
        [ConfigurationProperty("timeout", IsRequired = false, DefaultValue = 100000)]
        public int Timeout
        {
            get { return (int)this["timeout"]; }
            set { this["timeout"] = value; }
        }

        /// <summary>
        /// True by default, so that a SOAP fault sent with HTTP 500 is read.
        /// </summary>
        [ConfigurationProperty("handleResponseOnHttpWebException", IsRequired = false, DefaultValue = true)]
        public bool HandleResponseOnHttpWebException
        {
            get { return (bool)this["handleResponseOnHttpWebException"]; }
            set { this["handleResponseOnHttpWebException"] = value; }
        }

        /// <summary>
        /// Thumbprint of the client certificate in the Personal store; none when empty.
        /// </summary>
        [ConfigurationProperty("certificateThumbprint", IsRequired = false)]
        public string CertificateThumbprint
        {
            get { return (string)this["certificateThumbprint"]; }
            set { this["certificateThumbprint"] = value; }
        }

        [ConfigurationProperty("mappingAssemblies", IsDefaultCollection = true, IsRequired = false)]
        public XteeTypesAssembliesCollection MappingAssemblies
        {
            get { return (XteeTypesAssembliesCollection)this["mappingAssemblies"]; }
        }

        [ConfigurationProperty("message-path-format", IsRequired = false, DefaultValue = MessagePathStructure.DefaultFormatForClient)]
        [ConfigurationValidator(typeof(MessagePathFormatValidator))]
        public string MessagePathFormat
        {
            get { return (string)this["message-path-format"]; }
            set { this["message-path-format"] = value; }
        }

        [ConfigurationProperty("storeMessages", IsRequired = false, DefaultValue = false)]
        public bool StoreMessages
        {
            get { return (bool)this["storeMessages"]; }
            set { this["storeMessages"] = value; }
        }

        /// <summary>
        /// A relative path is taken from the application's base directory, which is also the
        /// default.
        /// </summary>
        [ConfigurationProperty("storagePath", IsRequired = false)]
        public string MessageStore
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)this["storagePath"] ?? ""); }
            set { this["storagePath"] = value; }
        }

        [ConfigurationProperty("temporaryStoragePath", IsRequired = false, DefaultValue = null)]
        public string TemporaryStorage
        {
            get { return (string)this["temporaryStoragePath"]; }
            set { this["temporaryStoragePath"] = value; }
        }
    }
}
