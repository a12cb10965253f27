/*
 * Describes one configured service: the six parts of its X-Road identifier, an object type, and
 * the handler type that processes its requests. Elements are read from the services collection,
 * built in code through the constructors, or converted from an XRoadServiceIdentifierType by
 * Parse. OperationCollection matches requests against these values and keys its entries by them.
 */
using System;
using System.Configuration;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core.Adapter.Service.Config.Validators;
using Xtee.Core.Services.Description;

namespace Xtee.Core.Adapter.Service.Config
{
    #region Overrides of ConfigurationElement
    public class XteeOperationConfigElement : ConfigurationElement, IXteeOperationInfo
    {
        /// <summary>
        /// Needed by BaseConfigurationElementCollection, which creates elements with new T().
        /// </summary>
        public XteeOperationConfigElement()
        {
            
        }
        
        /// <summary>
        /// Sets only the subsystem; the other required values stay unset until assigned.
        /// </summary>
        public XteeOperationConfigElement(string subSystemCode)
        {
            SubSystemCode = subSystemCode;
        }

        /// <summary>
        /// The arguments put the subsystem before the service code, the same order as the
        /// collection key.
        /// </summary>
        public XteeOperationConfigElement(string xroadInstance, string memberClass, string memberCode, string subSystemCode, string serviceCode, string version)
        {
            XRoadInstance = xroadInstance;
            MemberClass = memberClass;
            MemberCode = memberCode;
            SubSystemCode = subSystemCode;
            Version = version;
            ServiceCode = serviceCode;
        }

        /// <summary>
        /// Copies every identifier part, including ObjectType. Service stays unset, so the result
        /// names no handler.
        /// </summary>
        public static XteeOperationConfigElement Parse(XRoadServiceIdentifierType xRoadServiceIdentifierType)
        {            
            var xteeOperationConfigElement = new XteeOperationConfigElement();
            xteeOperationConfigElement.ServiceCode = xRoadServiceIdentifierType.ServiceCode;
            xteeOperationConfigElement.Version = xRoadServiceIdentifierType.ServiceVersion;
            xteeOperationConfigElement.XRoadInstance = xRoadServiceIdentifierType.XRoadInstance;
            xteeOperationConfigElement.MemberClass = xRoadServiceIdentifierType.MemberClass;
            xteeOperationConfigElement.MemberCode = xRoadServiceIdentifierType.MemberCode;
            xteeOperationConfigElement.SubSystemCode = xRoadServiceIdentifierType.SubsystemCode;
            xteeOperationConfigElement.ObjectType = xRoadServiceIdentifierType.ObjectType;
            return xteeOperationConfigElement;
        }

        /// <summary>
        /// Every attribute here is marked required, so a services entry missing any one of them
        /// fails to load.
        /// </summary>
        [ConfigurationProperty("xRoadInstance", IsRequired = true)]
        public string XRoadInstance
        {
            get
            {
                return this["xRoadInstance"] as string;
            }
            set { this["xRoadInstance"] = value; }
        }

        [ConfigurationProperty("memberClass", IsRequired = true)]
        public string MemberClass
        {
            get
            {
                return this["memberClass"] as string;
            }
            set { this["memberClass"] = value; }
        }

        [ConfigurationProperty("memberCode", IsRequired = true)]
        public string MemberCode
        {
            get { return this["memberCode"] as string; }
            set { this["memberCode"] = value; }
        }
        
        [ConfigurationProperty("subSystemCode", IsRequired = true)]
        public string SubSystemCode
        {
            get { return this["subSystemCode"] as string; }
            set { this["subSystemCode"] = value; }
        }
        [ConfigurationProperty("serviceCode", IsRequired = true)]
        public string ServiceCode
        {
            get { return (string)this["serviceCode"]; }
            set { this["serviceCode"] = value; }
        }
        [ConfigurationProperty("version", IsRequired = true)]
        public string Version
        {
            get { return (string) this["version"]; }
            set { this["version"] = value; }
        }
        [ConfigurationProperty("objectType", IsRequired = true)]
        public string ObjectType
        {
            get
            {
                return (string) this["objectType"];
            }
            set
            {
                this["objectType"] = value;
            }
        }

        /// <summary>
        /// Type name of the handler. XteeServiceTypeValidator checks it when the value is read, and
        /// OperationCollection.CreateServiceInstance creates an instance of it for each request.
        /// </summary>
        [ConfigurationProperty("servicehandler", IsRequired = true)]
        [ConfigurationValidator(typeof(XteeServiceTypeValidator))]
        public string Service
        {
            get
            {
                return (string)this["servicehandler"];
            }
            set
            {
                this["servicehandler"] = value;
            }
        }

        /// <summary>
        /// Producer repeats the subsystem code, and Name repeats the service code.
        /// </summary>
        public string Producer
        {
            get { return SubSystemCode; }
        }

        public string Name
        {
            get { return ServiceCode; }
        }
        #endregion
        #region ToString override
        public override string ToString()
        {
            // Example: instance inst, class cls, code code, subsystem sub, service svc and version
            // v1 give inst.cls.code.sub.svc.v1.
            return ServiceNameProvider.GetName(new XRoadServiceIdentifierType(this.ObjectType, XRoadInstance, MemberClass, MemberCode, SubSystemCode, ServiceCode, Version));
        }
        #endregion
    }
}
