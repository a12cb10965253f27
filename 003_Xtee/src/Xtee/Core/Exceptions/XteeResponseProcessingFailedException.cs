/*
 * An exception that wraps a failure while handling a response. It keeps the request header, the
 * request URL and the paths where the request and response were saved. Its message names whichever
 * of those files exist.
 */
using System;
using System.Linq;
using System.Text;

namespace Xtee.Core.Exceptions
{
    public class XteeResponseProcessingFailedException : Exception
    {
        private readonly string requestMessagePath;
        private readonly string responseMessagePath;
        private readonly Uri requestUrl;
        private readonly object requestHeader;
        public XteeResponseProcessingFailedException(object  header, Exception innerException, string requestMessagePath, string responseMessagePath, Uri requestUrl)
            : base(GetMessage(requestMessagePath, responseMessagePath), innerException)
        {
            requestHeader = header;
            this.responseMessagePath = responseMessagePath;
            this.requestMessagePath = requestMessagePath;
            this.requestUrl = requestUrl;
        }

        /// <summary>
        /// With both paths empty it gives "Response processing failed". With only a request path it
        /// gives a newline, the failure text, the request path and a newline. A response path adds
        /// " Responsemessage saved to : path" and a newline. With only a response path, the message
        /// begins with that response part.
        /// </summary>
        private static string GetMessage(string requestMessagePath, string responseMessagePath)
        {
            var builder = new StringBuilder();
            if (string.IsNullOrEmpty(requestMessagePath) && string.IsNullOrEmpty(responseMessagePath))
                builder.Append(  "Response processing failed");
            if (!string.IsNullOrEmpty(requestMessagePath))
                builder.Append(string.Format("{1}Response processing failed : Requestmessage saved to : {0}{1}", requestMessagePath, Environment.NewLine));
            if (!string.IsNullOrEmpty(responseMessagePath))
                builder.Append(string.Format(" Responsemessage saved to : {0}{1}",responseMessagePath,Environment.NewLine));
            return builder.ToString();
        }

        public string RequestMessagePath{ get{return requestMessagePath;}}
        public string ResponseMessagePath{ get{return responseMessagePath;}}
        public Uri RequestUrl { get { return requestUrl; } }
        public object RequestHeader { get { return requestHeader; } }
    }
}
