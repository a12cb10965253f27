/*
 * An HTTP handler that serves requests through GatewayService. When each request ends, it records
 * the request through the data access object before the base class does its own end-of-request
 * work.
 */
using System.IO;
using System.Web;
using System.Xml.Serialization;
using System.Web.Services.Protocols;

using Xtee.Core.Envelope;
using Xtee.Core.Adapter.Gateway;
using Xtee.Core.Adapter.Service;
using log4net;
using static Xtee.Core.Adapter.RequestProcessWatch;
using Xtee.Core.Adapter.Config;

namespace Xtee.Core.Adapter
{
    /// <summary>
    /// Logiga tegelev HTTP Request Kontsentraator
    /// </summary>
    public class XteeGatewayHttpHandler : XteeBaseHttpHandler
    {
        private readonly IDao dao;

        public XteeGatewayHttpHandler() : this(new Dao())
        {
        }

        /// <summary>
        /// The connection string comes from the gateway configuration; with an empty one, Dao.Save
        /// returns at once and nothing is logged.
        /// </summary>
        public XteeGatewayHttpHandler(IDao dataAccess) :base(new GatewayService(), Gateway.Configurator.GetConfig())
        {
            this.dao = dataAccess;
            this.dao.Initialize(configuration.DbConnectionString);
        }
        protected override void OnProcessRequestEnd(RunningProcess process, HttpContextWrapper wrapper)
        {
            // If saving throws, the base end-of-request handling does not run.
            dao.Save(Gateway.ProcessInfo.Create(process, wrapper));
            base.OnProcessRequestEnd(process, wrapper);
        }
    }
}
