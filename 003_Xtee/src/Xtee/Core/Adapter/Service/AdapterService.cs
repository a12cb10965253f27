/*
 * Serves one SOAP request: it deserializes the request envelope, picks the configured handler
 * object, calls its ProcessRequest by reflection and writes back a response envelope. A handler
 * exception becomes a Fault body, so a response is written either way. Failures before the handler
 * runs propagate to the caller. After the response is flushed, messages may be stored and the
 * command interceptor is told the outcome.
 */
using System;
using System.Reflection;
using Xtee.Core.Adapter.Service.Config;
using Xtee.Core.Client;
using Xtee.Core.Envelope;
using Xtee.Core.Envelope.Header;
using Xtee.Core.Mime.Message;
using log4net;

namespace Xtee.Core.Adapter.Service {

    public class AdapterService : AbstractService
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        private readonly IAdapterServiceConfiguration serviceConfiguration;

        public AdapterService()
        {
            // Configurator.GetConfig caches the section, so every instance shares one
            // configuration.
            serviceConfiguration = Configurator.GetConfig();
        }

        protected override Envelope.Header.IHeader OnServe(HttpContextWrapper context)
        {
            using (ISoapMessage requestMessage = context.LoadInputMessage())
            using (ISoapMessage responseMessage = context.LoadOutputMessage())
            {
                // Observation starts before deserialization, so the result passed to End covers
                // the whole request.
                var aboutCommand = new AboutCommand().StartObserving();
                SoapEnvelope requestSoapEnvelope = new XteeSerializer().Deserialize<SoapEnvelope>(requestMessage.GetEnvelope(), requestMessage);
                serviceConfiguration.CommandInterceptor?.Begin(requestSoapEnvelope);
                // Throws for an operation with no configured handler. This call sits outside the
                // try below, so that error goes to the caller instead of becoming a Fault body
                // here.
                object service = serviceConfiguration.Operations.GetRequestProcessorService(requestSoapEnvelope);
                // The response answers in the request's namespaces and echoes its header, a fault too.
                var responseSoapEnvelope = new SoapEnvelope(requestSoapEnvelope.TargetNamespace, requestSoapEnvelope.OtherNamespaceDeclarations,
                                                            requestSoapEnvelope.OperationName + "Response", requestSoapEnvelope.Header, null);
                responseSoapEnvelope.HeaderStream = requestSoapEnvelope.HeaderStream;
                try
                {
                    responseSoapEnvelope.Body = InvokeServiceMethod(requestSoapEnvelope, service);
                }
                catch (Exception e)
                {
                    responseSoapEnvelope.Body = GetFault(e, context.RequestUrl);
                }
                finally
                {
                    // In finally, so the response, normal or fault, is serialized and written
                    // before any later step.
                    new XteeSerializer().Serialize(responseMessage.GetEnvelope(), responseSoapEnvelope, responseMessage);
                    context.WriteToResponse(responseMessage);
                }
                // Flushed before message storage and the interceptor's End, so the client does not
                // wait on them.
                context.FlushResponse();
                if (serviceConfiguration.Storage.StoreMessages)
                    context.SaveMessages(requestSoapEnvelope.Header);

                serviceConfiguration.CommandInterceptor?.End(requestSoapEnvelope, responseSoapEnvelope, aboutCommand.FinishObserving(new CommandFiles(serviceConfiguration, requestSoapEnvelope, context.RequestFile, context.ResponseFile)), null);

                return requestSoapEnvelope.Header;
            }
        }

        private Fault GetFault(Exception e, Uri actor)
        {
            Exception exception = e;
            // MethodInfo.Invoke wraps the handler's own exception in TargetInvocationException.
            // Unwrapping it logs and reports the real cause instead of the wrapper.
            if (e is TargetInvocationException && e.InnerException != null)
                exception = e.InnerException;
            Log.Error(exception.Message, exception);
            return new Fault(exception, actor);
        }

        private object InvokeServiceMethod(ISoapEnvelope inputSoapEnvelope, object serviceInstance)
        {
            Log.Info(string.Format("Requested operation : [{0}]", inputSoapEnvelope.Operation));
            // Looks up a public ProcessRequest taking the body's and header's runtime types, for
            // example (ListMethods, ListMethodsInputHeader) for ListMethodsService. When none is
            // found, the thrown exception becomes a Fault.
            MethodInfo methodInfo = serviceInstance.GetType().GetMethod("ProcessRequest", new Type[] { inputSoapEnvelope.Body.GetType(), inputSoapEnvelope.Header.GetType() });
            if (methodInfo == null)
            {
                throw new Exception("Could'nt find ProcessRequest(" + inputSoapEnvelope.Body.GetType().Name + "," + inputSoapEnvelope.Header.GetType().Name + ") method ");
            }
            return methodInfo.Invoke(serviceInstance, new object[] { inputSoapEnvelope.Body, inputSoapEnvelope.Header });
        }
    }
}
