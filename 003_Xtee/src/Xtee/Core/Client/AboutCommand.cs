/*
 * Records timing and message-file information for one command execution and logs command outcomes
 * through log4net. AboutCommand is a fluent tracker: StartObserving starts a stopwatch and a
 * timestamp. BeforeMakingHttpRequest and FinishObserving copy the request's CommandFiles when a
 * request object was supplied, and a FinishObserving overload lets the caller supply the files
 * directly. CommandFiles pairs the request and response FileInfo values with codes taken from the
 * envelope header. Log4NetXteeCommandInterceptor implements ICommandInterceptor by logging at
 * Begin and End and does nothing before the HTTP request.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xtee.Core.Envelope;

namespace Xtee.Core.Client
{
    public class AboutCommand
    {
        private readonly XteeSoapRequest _xteeSoapRequest;
        /// <summary>
        /// Created only by StartObserving, and FinishObserving dereferences it, so StartObserving
        /// must run first or a NullReferenceException follows.
        /// </summary>
        private Stopwatch _stopwatch;

        internal AboutCommand(XteeSoapRequest xteeSoapRequest)
        {
            _xteeSoapRequest = xteeSoapRequest;
        }

        /// <summary>
        /// Leaves the request null, so Files changes only through the FinishObserving(CommandFiles)
        /// overload.
        /// </summary>
        internal AboutCommand()
        { }


        public DateTime Started { get; private set; }
        public TimeSpan ProccessingTime { get; private set; }

        public CommandFiles Files { get; private set; }

        internal AboutCommand StartObserving()
        {
            _stopwatch = Stopwatch.StartNew();
            // This is local wall-clock time, whereas ProccessingTime comes from the stopwatch and
            // so does not shift when the system clock changes.
            Started = DateTime.Now;

            return this;
        }

        internal AboutCommand BeforeMakingHttpRequest()
        {
            if (_xteeSoapRequest != null)
                Files = _xteeSoapRequest.CommandFiles;
            return this;
        }

        internal AboutCommand FinishObserving()
        {
            _stopwatch.Stop();
            ProccessingTime = _stopwatch.Elapsed;

            // The files are read again after the request completes, so whatever CommandFiles the
            // request holds at that point replaces the earlier snapshot.
            if (_xteeSoapRequest != null)
                Files = _xteeSoapRequest.CommandFiles;

            return this;
        }

        internal AboutCommand FinishObserving(CommandFiles files)
        {
            // Set before delegating; if a request object exists, the delegated call then
            // overwrites these files with the request's CommandFiles.
            Files = files;
            return FinishObserving();
        }
    }

    public class CommandFiles
    {
        private IXteeConfiguration _settings;
        private readonly string _personalCode;
        private readonly string _serviceCode;

        public FileInfo OfRequest { get; private set; }
        public FileInfo OfResponse { get; private set; }

        public bool AreStored
        {
            // Reads the configuration on every access, so it reflects the current storage setting
            // rather than a value captured at construction.
            get { return _settings.Storage.StoreMessages; }
        }


        internal CommandFiles(IXteeConfiguration settings, ISoapEnvelope requestEnvelope)
        {
            _settings = settings;
            // A missing header or an empty user id falls back to the literal "unavailable", and
            // the service code below follows the same rule.
            _personalCode = (requestEnvelope.Header != null) && (!string.IsNullOrEmpty(requestEnvelope.Header.GetUserId()))
                                ? requestEnvelope.Header.GetUserId()
                                : "unavailable";
            _serviceCode = (requestEnvelope.Header != null) && (!string.IsNullOrEmpty(requestEnvelope.Header.GetServiceName()))
                               ? requestEnvelope.Header.GetServiceName()
                               : "unavailable";
        }

        internal CommandFiles(IXteeConfiguration settings, ISoapEnvelope requestEnvelope, FileInfo ofRequest, FileInfo ofResponse)
            : this(settings, requestEnvelope)
        {
            _settings = settings;
            _personalCode = (requestEnvelope.Header != null) && (!string.IsNullOrEmpty(requestEnvelope.Header.GetUserId()))
                                ? requestEnvelope.Header.GetUserId()
                                : "unavailable";
            _serviceCode = (requestEnvelope.Header != null) && (!string.IsNullOrEmpty(requestEnvelope.Header.GetServiceName()))
                               ? requestEnvelope.Header.GetServiceName()
                               : "unavailable";
            OfRequest = ofRequest;
            OfResponse = ofResponse;
        }
    }


    public class Log4NetXteeCommandInterceptor : ICommandInterceptor
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof (Log4NetXteeCommandInterceptor));

        public void Begin(ISoapEnvelope requestEnvelope)
        {
            log.Info(
                string.Format("Executing command : Operation [{0}], Message: [{1}] .",   requestEnvelope.OperationName, requestEnvelope.Body.GetType().Name));
        }

        public void BeforeMakingHttpRequest(ISoapEnvelope requestEnvelope, AboutCommand aboutCommand)
        {
        }

        public void End(ISoapEnvelope requestEnvelope, SoapEnvelope responseEnvelope, AboutCommand aboutCommand,  Exception exception = null)
        {
            if (exception != null)
            {
                log.Error(
                    string.Format("Command execution failed. {0}", exception.Message),exception);
                
                // Technical and non-technical faults get an extra entry carrying their Fault text
                // after the general error entry, while other exceptions get only the general one.
                if (exception is Exceptions.XteeSoapNonTechnicalFault)
                {
                    log.Error(
                      "Nontechical fault occured : " + ((Exceptions.XteeSoapNonTechnicalFault)exception).Fault);
                }
                if (exception is Exceptions.XteeSoapTechnicalFault)
                {
                    log.Error(
                     "Technical fault occured : " + ((Exceptions.XteeSoapTechnicalFault)exception).Fault);
                }
            }
            else
            {
                log.Info(string.Format("Execution of command ({0}) was successful", requestEnvelope.OperationName));
            }


        }
    }
}
