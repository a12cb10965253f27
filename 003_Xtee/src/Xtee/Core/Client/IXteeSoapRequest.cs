/*
 * Sends an envelope over SOAP and returns the HTTP response. It raises an event before the HTTP
 * request and exposes command files.
 */
using System;
using Xtee.Core.Envelope;

namespace Xtee.Core.Client
{
    public interface IXteeSoapRequest : IKnowAboutStorage
    {
        ISoapHttpResponse RunSoap(ISoapEnvelope requestEnvelope);
        event EventHandler BeforeMakingHttpRequest;
    }
}
