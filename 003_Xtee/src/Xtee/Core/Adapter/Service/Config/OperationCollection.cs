/*
 * Keyed collection of configured operations. It chooses a handler for an incoming request by
 * comparing the envelope's service identifier with each entry, and creates a new handler instance
 * per request. Unmatched requests fall back to the base collection, which answers listMethods and
 * otherwise throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Xtee.Core.Adapter.Config;
using Xtee.Core.Envelope;
using Xtee.Core.Services.Description;

namespace Xtee.Core.Adapter.Service.Config
{
    public class OperationCollection : BaseConfigurationElementCollection<XteeOperationConfigElement>, IOperationCollection
    {
        #region Overrides of BaseConfigurationElementCollection<XteeOperationConfigElement>

        public override object GetRequestProcessorService(ISoapEnvelope envelope)
        {
            IXteeOperationInfo xteeOperationInfo = envelope.Operation;
            // An envelope without an identifier skips matching and goes straight to the fallback.
            if (xteeOperationInfo != null)
            {
                XteeOperationConfigElement match = FindServiceMatch(this.Cast<XteeOperationConfigElement>(), xteeOperationInfo);
                if (match != null)
                    return CreateServiceInstance(match.Service);
            }
            return base.GetRequestProcessorService(envelope);
        }

        private XteeOperationConfigElement FindServiceMatch(IEnumerable<XteeOperationConfigElement> xteeOperationConfigElements, IXteeOperationInfo xteeOperationInfo)
        {
            // Instance, member class, member code and service code must always match exactly.
            IEnumerable<XteeOperationConfigElement> matches =
                xteeOperationConfigElements.Where(
                    element => 
                        element.XRoadInstance == xteeOperationInfo.XRoadInstance &&
                        element.MemberClass == xteeOperationInfo.MemberClass &&
                        element.MemberCode == xteeOperationInfo.MemberCode &&                        
                        element.ServiceCode == xteeOperationInfo.ServiceCode
                        );
            
            // Subsystem and version narrow the matches only when the request carries them, so a
            // request with no version matches every configured version of the service.
            if(!string.IsNullOrEmpty(xteeOperationInfo.SubSystemCode))
            {
                matches =
                    matches.Where(element => element.SubSystemCode == xteeOperationInfo.SubSystemCode);
            }
            if (!string.IsNullOrEmpty(xteeOperationInfo.Version))
            {
                matches =
                    matches.Where(element => element.Version == xteeOperationInfo.Version);
            }
            IList<XteeOperationConfigElement> enumerable = matches as IList<XteeOperationConfigElement> ?? matches.ToList();
            // Example: entries for versions v1 and v2 of one service, plus a request with no
            // version, give two matches and throw. Zero matches return null, which sends the
            // caller to the fallback.
            if (enumerable.Count > 1)
            {
                throw new XteeException(string.Format("Found more than one service handler configured for operation {0}. Please specify.", xteeOperationInfo.ServiceCode));
            }
            return enumerable.Any() ? enumerable.First() : null;
        }

        public virtual object CreateServiceInstance(string name)
        {
            // Creates a new handler object for every request. The name goes through Type.GetType,
            // so it needs an assembly qualifier for types outside this assembly and mscorlib.
            return Activator.CreateInstance(Type.GetType(name));
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The whole identifier the match uses, so two subsystems with one service code both stay.
            var operation = (XteeOperationConfigElement)element;
            // Example key: inst.cls.code.sub.svc.v1. An entry with the same six values as an
            // earlier one gets the same key.
            return string.Format("{0}.{1}.{2}.{3}.{4}.{5}", operation.XRoadInstance, operation.MemberClass, operation.MemberCode,
                                    operation.SubSystemCode, operation.ServiceCode, operation.Version);
        }
        #endregion
    }    
}
