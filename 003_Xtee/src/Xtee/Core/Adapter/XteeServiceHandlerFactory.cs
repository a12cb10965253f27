/*
 * Gives ASP.NET the one shared XteeServiceHttpHandler while it is reusable, and creates a new
 * handler only otherwise.
 */
using System.Web;
using System.Web.Services.Protocols;

namespace Xtee.Core.Adapter
{
    public class XteeServiceHandlerFactory : WebServiceHandlerFactory, IHttpHandlerFactory
    {
        /// <summary>
        /// Created together with the factory, so the adapter configuration is loaded at that
        /// moment.
        /// </summary>
        private readonly XteeServiceHttpHandler handler = new XteeServiceHttpHandler();
        IHttpHandler IHttpHandlerFactory.GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            if (handler.IsReusable)
                return handler;

            return new XteeServiceHttpHandler();
        }
    }
}
