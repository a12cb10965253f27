/*
 * Holds the producer, binding and service description for one WSDL binding, and produces the
 * ServiceCodeGenerator for that binding. GetServiceGenerator looks up the entry for this binding
 * in the reader's binding list. It hands the full list, that entry's port type and the stored
 * namely flag to the generator.
 */
using System.Collections.Generic;
using System.Xml;
using Xtee.CodeDom.Generator;
using Xtee.Core;
using Xtee.Core.Utils;
using log4net;
using System.Web.Services.Description;

namespace Xtee.CodeDom.MetaInfo
{
    public class ServiceBindingInfo : ServicePortInfo
    {
        private readonly bool namely;
        private static readonly ILog log = LogManager.GetLogger(typeof(ServiceBindingInfo));

        public ServiceBindingInfo(string producer, XmlQualifiedName binding, ServiceDescription serviceDescription, bool namely) : base(producer, binding, serviceDescription)
        {
            this.namely = namely;
            log.Info("Reading binding information of " + binding);
        }

        /// <summary>
        /// Compares the binding's local name and uses the first matching entry. Returns null when
        /// the reader lists no entry for this binding, so callers must check for null.
        /// </summary>
        public ServiceCodeGenerator GetServiceGenerator(string implOutputFolder, XteeServiceDescriptionReader reader, bool compileImplToAssembly, bool useXteeStandardHeaderInsteadOfWsdlDescription)
        {
            List<ServiceBindingInformation> bindings = reader.GetServiceBindingInfo();
            foreach (ServiceBindingInformation service in reader.GetServiceBindingInfo())
            {
                if (service.BindingName == binding.Name)
                {
                    return new ServiceCodeGenerator(producer, bindings, service.PortType, _serv, implOutputFolder, namely, compileImplToAssembly, useXteeStandardHeaderInsteadOfWsdlDescription);

                }

            }
            return null;
        }


    }
}
