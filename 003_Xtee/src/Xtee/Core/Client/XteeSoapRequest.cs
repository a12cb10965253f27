using System;
using System.IO;
using Xtee.Core.Envelope;

namespace Xtee.Core.Client
{
    /// <summary>
    /// Sends one request envelope to the configured ProxyURL (SoapHttpRequest) and, when the
    /// configuration stores messages, saves the request and the response once each. One instance
    /// serves one call.
    /// </summary>
    public class XteeSoapRequest : AbstractXteeSoapRequest, IXteeSoapRequest
    {
        private readonly IXteeClientConfiguration configuration;
        private ISoapEnvelope requestEnvelope;

        public XteeSoapRequest(IXteeClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Raised after the request is stored and before it is sent.
        /// </summary>
        public event EventHandler BeforeMakingHttpRequest;

        public string RequestMessagePath
        {
            get { return requestmessagepath; }
        }

        public string ResponseMessagePath
        {
            get { return responsemessagepath; }
        }

        /// <summary>
        /// The files stored so far; null before RunSoap.
        /// </summary>
        public CommandFiles CommandFiles
        {
            get
            {
                if (requestEnvelope == null)
                    return null;
                return new CommandFiles(configuration, requestEnvelope, ToFileInfo(requestmessagepath), ToFileInfo(responsemessagepath));
            }
        }

        public ISoapHttpResponse RunSoap(ISoapEnvelope requestEnvelope)
        {
            this.requestEnvelope = requestEnvelope;
            var storage = configuration.Storage;
            return Run(requestEnvelope, storage.MainRoot, storage.StoreMessages, storage.MessagePathFormat, new SoapHttpRequest(configuration));
        }

        protected override void OnBeforeMakingHttpRequest()
        {
            var handler = BeforeMakingHttpRequest;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private static FileInfo ToFileInfo(string path)
        {
            return path == null ? null : new FileInfo(path);
        }
    }
}
