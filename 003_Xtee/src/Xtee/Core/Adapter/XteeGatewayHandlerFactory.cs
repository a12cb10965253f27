/*
 * Gives ASP.NET one shared XteeGatewayHttpHandler when that handler reports itself reusable, and a
 * new handler per request otherwise. The shared handler is built together with the factory, and
 * building it loads the gateway configuration and sets up its database logger.
 */
using System.Web;
using System.Xml.Serialization;
using System.Web.Services.Protocols;

using Xtee.Core.Envelope;
using Xtee.Core.Adapter.Gateway;
using Xtee.Core.Adapter.Service;
using log4net;
using static Xtee.Core.Adapter.RequestProcessWatch;
using Xtee.Core.Adapter.Config;

namespace Xtee.Core.Adapter
{
    /// <summary>
    /// Logiga tegelev HTTP Request Kontsentraator
    /// </summary>
    public class XteeGatewayHandlerFactory : WebServiceHandlerFactory, System.Web.IHttpHandlerFactory
    {
        private readonly XteeGatewayHttpHandler handler = new XteeGatewayHttpHandler();

        System.Web.IHttpHandler System.Web.IHttpHandlerFactory.GetHandler(System.Web.HttpContext context, string requestType, string url, string pathTranslated)
        {
            if (handler.IsReusable) return handler;
            else return new XteeGatewayHttpHandler();
        }

    }
}
