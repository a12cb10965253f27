/*
 * Each Execute call builds its own XteeSoapRequest and AboutCommand, so only the interceptor list
 * carries over between calls. Begin runs before the base Execute. The request's
 * BeforeMakingHttpRequest event first updates the AboutCommand and then notifies the interceptors.
 * After the base Execute returns or throws, End runs once, with the response or with a null
 * response and the exception.
 */
using System;
using System.Collections.Generic;
using Xtee.Core.Envelope;
using Xtee.Core.Exceptions;

namespace Xtee.Core.Client
{
    /// <summary>
    /// The client command: AbstractXteeCommand's Execute with the added interceptors called around
    /// it (Begin, BeforeMakingHttpRequest, End). Any failure, the HTTP call's included, leaves as
    /// CommandExecutionFailedException with the stored message files and the ProxyURL.
    /// </summary>
    public class XteeCommand : AbstractXteeCommand
    {
        /// <summary>
        /// Interceptors are called in the order they were added, on every Execute of this instance.
        /// </summary>
        private readonly List<ICommandInterceptor> interceptors = new List<ICommandInterceptor>();

        public XteeCommand(Config.Configuration configuration) : base(configuration)
        {
        }

        public override void Add(ICommandInterceptor interceptor)
        {
            interceptors.Add(interceptor);
        }

        public override ISoapEnvelope Execute(ISoapEnvelope requestEnvelope)
        {
            var xteeSoapRequest = new XteeSoapRequest(Configuration);
            // Observation starts before Begin runs, and FinishObserving runs on both the success
            // and failure paths before End.
            var aboutCommand = new AboutCommand(xteeSoapRequest).StartObserving();
            xteeSoapRequest.BeforeMakingHttpRequest += (sender, args) =>
            {
                aboutCommand.BeforeMakingHttpRequest();
                interceptors.ForEach(x => x.BeforeMakingHttpRequest(requestEnvelope, aboutCommand));
            };
            interceptors.ForEach(x => x.Begin(requestEnvelope));

            ISoapEnvelope responseEnvelope;
            try
            {
                responseEnvelope = Execute(requestEnvelope, xteeSoapRequest);
            }
            catch (Exception ex)
            {
                aboutCommand.FinishObserving();
                interceptors.ForEach(x => x.End(requestEnvelope, null, aboutCommand, ex));
                // If the request has no CommandFiles yet, a new one is built from the
                // configuration and the request envelope.
                throw new CommandExecutionFailedException(xteeSoapRequest.CommandFiles ?? new CommandFiles(Configuration, requestEnvelope), Configuration.ProxyURL, ex);
            }
            aboutCommand.FinishObserving();
            // A response that is not a SoapEnvelope reaches End as null.
            interceptors.ForEach(x => x.End(requestEnvelope, responseEnvelope as SoapEnvelope, aboutCommand));
            return responseEnvelope;
        }
    }
}
