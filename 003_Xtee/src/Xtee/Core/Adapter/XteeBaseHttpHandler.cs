/*
 * Asynchronous HTTP handler that runs each request through a delegate, hands it to an
 * AbstractService and turns any escaping exception into a fault response. Each request is
 * registered with a RequestProcessWatch by client address while it runs. Subclasses may act at the
 * end of a request through OnProcessRequestEnd.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Web;
using Xtee.Core.Adapter.Config;
using log4net;
using log4net.Config;

namespace Xtee.Core.Adapter
{
    public abstract class XteeBaseHttpHandler : IHttpAsyncHandler
    {
        private static readonly ILog Log;

        /// <summary>
        /// Runs once per AppDomain, so log4net is configured from the application configuration
        /// before the first handler is used.
        /// </summary>
        static XteeBaseHttpHandler()
        {
            Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            XmlConfigurator.Configure();
        }

        protected XteeBaseHttpHandler(AbstractService service, IAdapterConfiguration configuration)
        {
            this.service = service;
            this.configuration = configuration;
        }

        protected delegate void AsyncTaskDelegate(HttpContext context);

        private readonly AbstractService service;
        protected readonly IAdapterConfiguration configuration;

        private readonly RequestProcessWatch watch = new RequestProcessWatch();
        #region Implementation of IHttpAsyncHandler

        public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object extraData)
        {
            // One handler serves concurrent requests: the delegate travels with its IAsyncResult.
            AsyncTaskDelegate processRequestDelegate = ProcessRequest;
            // BeginInvoke runs ProcessRequest on a thread-pool thread and calls cb when it
            // finishes.
            return processRequestDelegate.BeginInvoke(context, cb, extraData);
        }

        /// <summary>
        /// Gets the delegate back from the AsyncResult. EndInvoke waits for it and rethrows
        /// anything ProcessRequest let escape.
        /// </summary>
        public void EndProcessRequest(IAsyncResult ar)
        {
            ((AsyncTaskDelegate)((AsyncResult)ar).AsyncDelegate).EndInvoke(ar);
        }

        #endregion
        #region Implementation of IHttpHandler

        /// <summary>
        /// Returning true lets XteeServiceHandlerFactory hand out one shared instance, so the
        /// fields here must hold nothing tied to a single request.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Sets the current context on the worker thread, so code that reads
            // HttpContext.Current, such as MessageStore, sees this request.
            HttpContext.Current = context;
            using (var httpContextWrapper = new HttpContextWrapper(context, configuration))
            {
                RequestProcessWatch.RunningProcess process = null;
                try
                {
                    // Inside the try: an empty client address is answered with a SOAP fault.
                    process = watch.Go(httpContextWrapper.ClientIpAddress);
                    this.service.Serve(httpContextWrapper);
                }
                catch (Exception e)
                {
                    httpContextWrapper.RespondWithFault(e);
                }
                finally
                {
                    // process is null when Go failed, so the end hook and Dispose run only for a
                    // registered process.
                    if (process != null)
                    {
                        OnProcessRequestEnd(process, httpContextWrapper);
                        process.Dispose();
                    }
                }
            }
        }

        protected virtual void OnProcessRequestEnd(RequestProcessWatch.RunningProcess process, HttpContextWrapper wrapper)
        {

        }
        #endregion
    }
}
