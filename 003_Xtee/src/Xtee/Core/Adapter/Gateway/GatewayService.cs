/*
 * The gateway's SOAP entry point. A method-listing request is answered locally by AdapterService,
 * and every other request goes to RequestRedirector, which passes it on according to the
 * configuration. The configuration is fetched once for the type and shared by all instances.
 */
using Xtee.Core.Envelope;
using System.Web;
using Xtee.Core.Adapter.Gateway.Config;
using System.Web.Configuration;
using System.Security.Cryptography.X509Certificates;
using Xtee.Core.Adapter.Service;
using Xtee.Core.Adapter.Service.Config;
using log4net;
using System.Security.Cryptography.Xml;
using System.Xml.Serialization;


namespace Xtee.Core.Adapter.Gateway
{
    public class GatewayService : AbstractService
    {
        /// <summary>
        /// Runs in the static initializer, so if loading the configuration throws, the type cannot
        /// be used at all.
        /// </summary>
        private static readonly IGatewayConfiguration config  = Configurator.GetConfig();
       
        private readonly RequestRedirector redirector;

        public GatewayService()
        {
             redirector = new RequestRedirector(config);
        }

        protected override Envelope.Header.IHeader OnServe(HttpContextWrapper wrapper)
        {
            var requestEnvelope = wrapper.LoadEmptyEnvelope();
            var adapterService = new AdapterService();

            //If listmehods request then serve this method localy AdapterService
            if (requestEnvelope.Body is ListMethodsRequest)
            {
                 adapterService.Serve(wrapper);
            }
            else
            {
                //If request then redirect it to destination service provider
                redirector.Redirect(wrapper);
            }

            return requestEnvelope.Header;
        }
    }
}
