/*
 * Turns a request envelope and its attachments into an in-memory SOAP payload and sends it through
 * the given HTTP request. If asked, it saves the sent request and the received response to new
 * files under a storage path, and returns the response. The protected Run serializes the envelope
 * and reads the user id and service name from the header. The private Run then sends the payload,
 * stores both files and disposes the request. The file paths are left in protected fields for the
 * derived class to read.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using Xtee.Core.Attachments;
using Xtee.Core.Envelope;
using Xtee.Core.Mime;
using Xtee.Core.Mime.Message;

namespace Xtee.Core.Client
{
    /// <summary>
    /// Implements a Xtee Client that sends requests to Xtee server and
    /// processes the responses.
    /// </summary>
    public abstract class AbstractXteeSoapRequest
    {
        /// <summary>
        /// Set only when storing is on and never cleared, so after an unstored call these paths
        /// still hold those of an earlier call on the same instance.
        /// </summary>
        protected string responsemessagepath;
        protected string requestmessagepath;

     
       
        #region Helpers

        protected ISoapHttpResponse Run(ISoapEnvelope requestEnvelope, string storagePath, bool store, string pathStructureFormat,ISoapHttpRequest request)
        {
            var serializer = new XteeSerializer { OmitXmlDeclaration = true };
            var bodyStream = new MemoryStream();

            try
            {
                var soapmessage = request.GetRequestSoapMessage();
               
                if (requestEnvelope.Attachments != null)
                    foreach (var _attachment in requestEnvelope.Attachments)
                        soapmessage.AddAttachment(TransferEncoding.Base64, _attachment, AttachmentType.SwaRef); 
                
                // Attachments are added first so that they are already on the message passed to
                // Serialize.
                serializer.Serialize(bodyStream, requestEnvelope, soapmessage);
                
            }
            catch (Exception Ex)
            {
                logger.Error("Failed to serialize envelope ", Ex);
                // Rethrowing with a bare throw keeps the original stack trace.
                throw;
            }

            // Writing leaves the stream at its end, so without this reset SetEnvelope would read
            // an empty payload.
            bodyStream.Position = 0; // be ready to read!
            // A missing header or empty value becomes "unavailable", so the stored file path
            // always gets a non-empty part here.
            var isikukood = requestEnvelope.Header == null || string.IsNullOrEmpty(requestEnvelope.Header.GetUserId())
                                ? "unavailable"
                                : requestEnvelope.Header.GetUserId();

            var servicecode = requestEnvelope.Header == null || string.IsNullOrEmpty(requestEnvelope.Header.GetServiceName())
                                  ? "unavailable"
                                  : requestEnvelope.Header.GetServiceName();

            return Run(pathStructureFormat, servicecode, isikukood, storagePath, store, bodyStream,request);
        }


        private ISoapHttpResponse Run(string pathStructureFormat, string servicecode, string isikukood, string storagePath, bool store, Stream payload,ISoapHttpRequest soaprequest)
        {
            try
            {
                soaprequest.SetEnvelope(payload);
                Stream fileStream;

                if (store)
                {
                    requestmessagepath =
                        new MessagePathStructure(storagePath, true, null, isikukood, servicecode)
                            .SetFormat(pathStructureFormat)
                            .EnsureFolder().FullPath;
                    // FileMode.CreateNew throws IOException if the file already exists, rather
                    // than overwriting an earlier message.
                    using (fileStream = File.Open(requestmessagepath, FileMode.CreateNew,FileAccess.ReadWrite))
                    {
                        soaprequest.SaveRequest(fileStream); // save envelope
                    }
                }
                OnBeforeMakingHttpRequest();
                var response = soaprequest.GetResponse();
                
                // If GetResponse throws, the request file and its path already exist but no
                // response path is set.
                if (store)
                {
                    responsemessagepath =
                    new MessagePathStructure(storagePath, false, null, isikukood, servicecode)
                        .SetFormat(pathStructureFormat).EnsureFolder().FullPath;
                    using (fileStream = File.Open(responsemessagepath, FileMode.CreateNew, FileAccess.ReadWrite)) {
                        // save envelope
                        response.SaveResponse(fileStream); 
                    }
                }
                return response;
            }
            finally
            {
                // Runs on both success and failure, so the request is disposed even when sending
                // or saving throws.
                if (soaprequest != null) soaprequest.Dispose();
            }
        }

        /// <summary>
        /// Called once the request is stored, just before it is sent.
        /// </summary>
        protected virtual void OnBeforeMakingHttpRequest()
        {
        }
        #endregion
        private static readonly ILog logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
