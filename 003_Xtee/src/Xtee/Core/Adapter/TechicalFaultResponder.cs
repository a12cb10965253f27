/*
 * Writes a bare SOAP fault envelope straight to the HTTP response, adds the SOAP headers and logs
 * the fault.
 */
using System.Reflection;
using Xtee.Core.Envelope;
using log4net;

namespace Xtee.Core.Adapter
{
    public class TechicalFaultResponder
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void RespondFault(HttpContextWrapper contextWrapper, System.Exception exception, System.Uri actor)
        {
            var fault = new Fault(exception, actor);
            var envelope = new SoapEnvelope() { Body = fault };
            // Clears what has been buffered so far, so partial output from the failed request is
            // not sent ahead of the fault.
            contextWrapper.ClearResponseBuffers();
            new XteeSerializer().Serialize(contextWrapper.ResponseStream, envelope);
            contextWrapper.ResponseHeaders.Add("SOAPAction", "");
            contextWrapper.ResponseHeaders.Add("Mime-Version", "1.0");
            contextWrapper.ResponseHeaders.Add("Content-Type", "text/xml");
            Log.Error("Processing failed. Client received techical fault : \r\n" + fault, exception);
        }
    }
}
