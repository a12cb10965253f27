using System.IO;
using System.Net;
using Xtee.Core.Mime.Message;

namespace Xtee.Core.Client
{
    /// <summary>
    /// POSTs the request message to ProxyURL with the message's Content-Type: text/xml, or
    /// multipart/related once it has attachments. An HTTP error that carries a response (a SOAP
    /// fault comes with 500) is returned as a response marked IsWebExceptionResponse.
    /// </summary>
    public class SoapHttpRequest : ISoapHttpRequest
    {
        private readonly IXteeClientConfiguration configuration;
        private readonly ISoapMessage message;

        public SoapHttpRequest(IXteeClientConfiguration configuration)
        {
            this.configuration = configuration;
            message = new SoapMessage(configuration.Storage);
        }

        public ISoapMessage GetRequestSoapMessage()
        {
            return message;
        }

        public void SetEnvelope(Stream payload)
        {
            message.SetEnvelope(payload);
        }

        /// <summary>
        /// Writes the message headers, then the body as it is sent.
        /// </summary>
        public void SaveRequest(Stream outputStream)
        {
            var headers = message.Headers.ToByteArray();
            outputStream.Write(headers, 0, headers.Length);
            message.Body.Save(outputStream, false);
        }

        public ISoapHttpResponse GetResponse()
        {
            var request = (HttpWebRequest)WebRequest.Create(configuration.ProxyURL);
            request.Method = "POST";
            request.Timeout = configuration.Timeout;
            if (configuration.Certificate != null)
                request.ClientCertificates.Add(configuration.Certificate);
            MultipartSoapUtils.CopyHeaders(message.Headers, request);
            using (var requestStream = request.GetRequestStream())
                message.Body.Save(requestStream, false);
            try
            {
                return new SoapHttpResponse((HttpWebResponse)request.GetResponse(), configuration.Storage, false);
            }
            catch (WebException e)
            {
                if (e.Response == null)
                    throw;
                return new SoapHttpResponse((HttpWebResponse)e.Response, configuration.Storage, true);
            }
        }

        public void Dispose()
        {
            message.Dispose();
        }
    }
}
