using System;
using System.Data;
using System.Reflection;
using log4net;
using Xtee.Core.Envelope;
using Xtee.Core.Exceptions;

namespace Xtee.Core.Client
{
    /// <summary>
    /// Common command for xtee cleint 
    /// </summary>
    public abstract class AbstractXteeCommand : IXteeCommand
    {
        private IXteeClientConfiguration configuration;
        private IFaultDetailSerializer faultDetailSerializer;

        protected AbstractXteeCommand(Config.Configuration configuration)
        {
            this.configuration = configuration;
        }

        protected AbstractXteeCommand()
        {
        }


        /// <summary>
        /// Client configuration
        /// </summary>
        public IXteeClientConfiguration Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }

        public abstract void Add(ICommandInterceptor interceptor);

        /// <summary>
        /// The reader of the response takes the fault detail with this serializer.
        /// </summary>
        public void Set(IFaultDetailSerializer faultDetailSerializer)
        {
            this.faultDetailSerializer = faultDetailSerializer;
        }

        /// <summary>
        ///  Execute action 
        /// </summary>
        /// <param name="requestEnvelope">Xtee request object</param>
        /// <returns>Response message</returns>
        /// <exception cref="NoNullAllowedException">if request url is not specified</exception>
        /// <exception cref="Exception">validation failed on response or  plain .net exceptions like no connection or no response </exception>
        /// <exception cref="XteeResponseProcessingFailedException">Wrapping exception for all possible exceptions which can be raised durin process</exception>
        public virtual ISoapEnvelope Execute(ISoapEnvelope requestEnvelope)
        {
            return Execute(requestEnvelope, new XteeSoapRequest(configuration));
        }

        /// <summary>
        /// Execute through the given request, whose stored files and events the caller follows.
        /// </summary>
        protected ISoapEnvelope Execute(ISoapEnvelope requestEnvelope, XteeSoapRequest xteerequest)
        {
            // With the parameterless constructor, Configuration must be assigned before Execute,
            // or this first dereference fails.
            if (configuration.ProxyURL == null)
                throw new NoNullAllowedException("ProxyURL cannot be null!");
            // The serializers of the configured mapping assemblies become known to the serializer.
            SerializationMetaRegistry.Register(configuration.MappingAssemblies);
            if (log.IsInfoEnabled)
                log.Info(string.Format("Executing command : Operation [{0}], Message: [{1}] .", requestEnvelope.OperationName, requestEnvelope.Body.GetType().Name));


            using (var response = xteerequest.RunSoap(requestEnvelope))
            {
                try
                {
                    // A response from an HTTP error is still parsed when
                    // HandleResponseOnHttpWebException is true, so a fault body sent with an error
                    // status can reach the caller.
                    if (response.IsWebExceptionResponse && !configuration.HandleResponseOnHttpWebException)
                        throw new Exception("Response returned a Http WebException!");
                    using (var content = response.GetResponseSoapMessage().GetEnvelope())
                    {
                        var result = new XteeSerializer { FaultDetailSerializer = faultDetailSerializer }.Deserialize<SoapEnvelope>(content, response.GetResponseSoapMessage());
                        result.Attachments = response.GetResponseSoapMessage().Attachments;

                        // The fault thrown here is caught below, so callers receive it wrapped, as
                        // the inner exception.
                        var fault = result.Body as Fault;
                        if (fault != null)
                        {
                            AbstractXteeCommand.log.Error("Technical Fault received : " + fault);
                            throw new XteeSoapTechnicalFault(fault);
                        }
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // Every failure, including the technical fault above, leaves as
                    // XteeResponseProcessingFailedException carrying the saved message paths and
                    // ProxyURL. Only non-web responses have a non-technical fault logged first.
                    if (response.IsWebExceptionResponse)
                        throw new XteeResponseProcessingFailedException(requestEnvelope.Header, ex, xteerequest.RequestMessagePath, xteerequest.ResponseMessagePath, configuration.ProxyURL);
                    var nonTechFaultEx = ex as XteeSoapNonTechnicalFault;
                    if (nonTechFaultEx != null)
                        AbstractXteeCommand.log.Error("Non Technical Fault received : " + nonTechFaultEx.Fault);
                    throw new XteeResponseProcessingFailedException(requestEnvelope.Header, ex, xteerequest.RequestMessagePath, xteerequest.ResponseMessagePath, configuration.ProxyURL);
                }
            }
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
