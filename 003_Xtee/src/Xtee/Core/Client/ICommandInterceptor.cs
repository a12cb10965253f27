/*
 * Callbacks for three points in a command's run: the start, the moment before the HTTP request,
 * and the end, which also receives the response envelope.
 */
using System;
using Xtee.Core.Envelope;

namespace Xtee.Core.Client
{
    public interface ICommandInterceptor
    {
        void Begin(ISoapEnvelope requestEnvelope);
        void BeforeMakingHttpRequest(ISoapEnvelope requestEnvelope, AboutCommand aboutCommand);
        /// <summary>
        /// The exception parameter defaults to null, so callers can leave it out when the command
        /// did not fail.
        /// </summary>
        void End(ISoapEnvelope requestEnvelope, SoapEnvelope responseEnvelope, AboutCommand aboutCommand, Exception exception = null);
    }
}
