/*
 * A disposable SOAP HTTP request that can take its envelope from a stream, expose its message,
 * fetch a response, or save itself to a stream.
 */
using System;
using System.IO;
using Xtee.Core.Mime.Message;

namespace Xtee.Core.Client
{
    public interface ISoapHttpRequest : IDisposable
    {
        ISoapMessage GetRequestSoapMessage();
        ISoapHttpResponse GetResponse();
        void SetEnvelope(Stream payload);
        void SaveRequest(Stream outputStream);
    }
}
