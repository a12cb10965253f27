using System.Net;
using System.Reflection;
using log4net;
using Xtee.Core.Adapter.Gateway.Config;
using Xtee.Core.IO;

namespace Xtee.Core.Adapter.Gateway
{
    /// <summary>
    /// Forwards a request as it came to the destination RedirectAddressResolver picks for its
    /// operation, client address and URL, and answers with what the destination answered.
    /// </summary>
    public class RequestRedirector
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IGatewayConfiguration configuration;

        public RequestRedirector(IGatewayConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// The wrapper's OperationInfo must be loaded (LoadEmptyEnvelope). Without a route the
        /// request fails with an XteeException naming the operation; a destination's HTTP error
        /// answer (a SOAP fault) is copied back like any other.
        /// </summary>
        public void Redirect(HttpContextWrapper wrapper)
        {
            var operation = wrapper.OperationInfo;
            var destination = operation == null ? null
                : new RedirectAddressResolver(configuration.Redirections).ResolveAddress(operation, wrapper.ClientIpAddress, wrapper.RequestUrl);
            if (string.IsNullOrEmpty(destination))
                throw new XteeException(string.Format("No redirect configured for operation : [{0}]", operation));

            wrapper.Destination = destination;
            Log.Info("Redirecting [" + operation + "] to [" + destination + "]");

            var request = (HttpWebRequest)WebRequest.Create(destination);
            request.Method = "POST";
            MultipartSoapUtils.CopyHeaders(wrapper.RequestHeaders, request);
            wrapper.RequestStream.Position = 0;
            using (var requestStream = request.GetRequestStream())
            {
                StreamCopy.BasicCopy(wrapper.RequestStream, requestStream);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                if (e.Response == null) throw;
                response = (HttpWebResponse)e.Response;
            }

            using (response)
            using (var responseStream = response.GetResponseStream())
            {
                wrapper.ClearResponseBuffers();
                foreach (string key in response.Headers.AllKeys)
                    wrapper.ResponseHeaders.Add(key, response.Headers[key]);
                StreamCopy.BasicCopy(responseStream, wrapper.ResponseStream);
            }
            wrapper.FlushResponse();

            if (configuration.Storage.StoreMessages)
                wrapper.SaveMessages(wrapper.LoadEmptyEnvelope().Header);
        }
    }
}
