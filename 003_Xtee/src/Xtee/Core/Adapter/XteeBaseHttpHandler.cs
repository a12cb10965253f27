using System;
using System.Reflection;
using System.Web;
using Xtee.Core.Adapter.Config;
using log4net;
using log4net.Config;

namespace Xtee.Core.Adapter
{
    public abstract class XteeBaseHttpHandler : IHttpAsyncHandler
    {
        private static readonly ILog Log;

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
        private AsyncTaskDelegate processRequestDelegate;

        private readonly RequestProcessWatch watch = new RequestProcessWatch();
        #region Implementation of IHttpAsyncHandler

        public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object obj)
        {
            processRequestDelegate = ProcessRequest;
            return processRequestDelegate.BeginInvoke(context, cb, obj);
        }

        public void EndProcessRequest(IAsyncResult ar)
        {
            processRequestDelegate.EndInvoke(ar);
        }

        #endregion
        #region Implementation of IHttpHandler

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpContext.Current = context;
            using (var httpContextWrapper = new HttpContextWrapper(context, configuration))
            using (var process = watch.Go(httpContextWrapper.ClientIpAddress))
            {
                try
                {
                    this.service.Serve(httpContextWrapper);
                }
                catch (Exception e)
                {
                    httpContextWrapper.RespondWithFault(e);
                }
                finally
                {
                    OnProcessRequestEnd(process, httpContextWrapper);
                }
            }
        }

        protected virtual void OnProcessRequestEnd(RequestProcessWatch.RunningProcess process, HttpContextWrapper wrapper)
        {

        }
        #endregion
    }
}
