/*
 * Wraps the exception from a failed command call in a message built from the command's stored
 * files and the endpoint URI.
 */
using System;
using System.Text;
using Xtee.Core.Client;

namespace Xtee.Core.Exceptions
{
    public class CommandExecutionFailedException: Exception
    {
        public CommandExecutionFailedException(CommandFiles commandFiles, Uri requestUrl, Exception innerException)
            : base(GetMessage(commandFiles, requestUrl), innerException)
        {
        }

        private static string GetMessage(CommandFiles commandFiles, Uri requestUrl)
        {
            var sb = new StringBuilder();
            // If the request and response were not stored, the builder stays empty, so even the
            // endpoint is left out and only the inner exception explains the failure.
            if (commandFiles.AreStored)
            {
                sb
                .AppendFormat("Communication endpoint was {0}", requestUrl)
                .AppendLine()
                .AppendFormat("Requestmessage saved to : {0}", commandFiles.OfRequest)
                .AppendLine()
                .AppendFormat("Responsemessage saved to : {0}", commandFiles.OfResponse)
                .AppendLine();
            }
            return sb.ToString();
        }
    }
}
