/*
 * Concrete adapter section whose services collection maps X-Road service identifiers to handler
 * types. It exposes that collection both as OperationCollection and as IOperationCollection, and
 * turns it into a list of service identifiers for listMethods.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Xroad.Eu.Xsd.Identifiers;
using Xtee.Core.Envelope;
using Xtee.Core.Services.Description;

namespace Xtee.Core.Adapter.Service.Config
{
    public class AdapterServiceConfigurationSection : AbstractAdapterServiceConfigurationSection, IAdapterServiceConfiguration
    {
        #region Overrides of AbstractAdapterConfigurationSection
        [ConfigurationProperty("services", IsDefaultCollection = false)]
        public virtual OperationCollection OperationCollection
        {
            get
            {
                return (OperationCollection)this["services"];
            }
        }


        /// <summary>
        /// Reads the same services element as OperationCollection, seen through the interface that
        /// AdapterService uses.
        /// </summary>
        [ConfigurationProperty("services", IsDefaultCollection = false)]
        public virtual IOperationCollection Operations
        {
            get
            {
                return (IOperationCollection)(this["services"]);
            }
        }

        public override List<XRoadServiceIdentifierType> GetMethodList(string forSubSystem)
        {
            var types = new List<XRoadServiceIdentifierType>();
            foreach (XteeOperationConfigElement el in OperationCollection)
            {
                types.Add(new XRoadServiceIdentifierType() {
                    XRoadInstance = el.XRoadInstance,
                    MemberClass = el.MemberClass,
                    MemberCode = el.MemberCode,
                    ServiceCode = el.ServiceCode,
                    ServiceVersion = el.Version,
                    SubsystemCode= el.SubSystemCode
                });
                
            }
            // A null or empty forSubSystem returns every entry. For example, "sub1" keeps only
            // entries whose SubsystemCode is exactly "sub1".
            return !string.IsNullOrEmpty(forSubSystem) ? types.Where(x => x.SubsystemCode == forSubSystem).ToList() : types;
        }

        #endregion
    }
}
