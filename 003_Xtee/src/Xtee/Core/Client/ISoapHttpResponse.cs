/*
 * A disposable HTTP response that gives its SOAP message, can be saved to a stream, and reports
 * whether it came from a web exception.
 */
using System;
using System.IO;
using Xtee.Core.Mime.Message;

namespace Xtee.Core.Client
{
    public interface ISoapHttpResponse : IDisposable
    {
        ISoapMessage GetResponseSoapMessage();
        void SaveResponse(Stream outputStream);
        bool IsWebExceptionResponse { get; }
    }
}
