using System.IO;
using System.Net;
using Xtee.Core.IO;
using Xtee.Core.Mime.Message;

namespace Xtee.Core.Client
{
    /// <summary>
    /// The HTTP response read to the end: its headers and body are kept as they came, and the SOAP
    /// message is made from them when first asked for.
    /// </summary>
    public class SoapHttpResponse : ISoapHttpResponse
    {
        private readonly byte[] headersAndBody;
        private readonly Storage storage;
        private SoapMessage message;

        public SoapHttpResponse(HttpWebResponse response, Storage storage, bool isWebExceptionResponse)
        {
            this.storage = storage;
            IsWebExceptionResponse = isWebExceptionResponse;
            using (response)
            using (var responseStream = response.GetResponseStream())
            {
                var headers = new MessageHeaders();
                headers.Add(response.Headers);
                var content = new MemoryStream();
                StreamCopy.BasicCopy(new MemoryStream(headers.ToByteArray()), content);
                StreamCopy.BasicCopy(responseStream, content);
                headersAndBody = content.ToArray();
            }
        }

        public bool IsWebExceptionResponse { get; private set; }

        public ISoapMessage GetResponseSoapMessage()
        {
            return message ?? (message = new SoapMessage(new MemoryStream(headersAndBody), storage));
        }

        /// <summary>
        /// Writes the response headers, then the body.
        /// </summary>
        public void SaveResponse(Stream outputStream)
        {
            outputStream.Write(headersAndBody, 0, headersAndBody.Length);
        }

        public void Dispose()
        {
            if (message != null)
                message.Dispose();
        }
    }
}
