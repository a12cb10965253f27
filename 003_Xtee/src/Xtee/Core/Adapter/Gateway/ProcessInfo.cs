/*
 * The record of one handled request. Create gathers timing from the running process and request
 * details from the context wrapper. Dao.Save stores the record as a Paring row, and Dao.Otsi reads
 * such rows back into this type.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using static Xtee.Core.Adapter.RequestProcessWatch;
using System.Web;

namespace Xtee.Core.Adapter.Gateway
{
    public class ProcessInfo
    {
        public Guid RequestId { get; set; }

        public DateTime StartTime { get; set; }

        public TimeSpan Duration { get; set; }

        public string Operation { get; set; }

        public string Destination { get; set; }

        public string Client { get; set; }
        
        public FileInfo Request { get; set; }
        
        public FileInfo Response { get; set; }

        public bool Successful { get; set; }

        public string Actor { get; set; }

        /// <summary>
        /// Operation and Actor are null when the context has no operation info or no request URL.
        /// Request and Response are the files the context holds, and Save stores their paths.
        /// </summary>
        public static ProcessInfo Create(RunningProcess process, HttpContextWrapper context)
        {
            return new ProcessInfo()
            {
                RequestId = process.RequestId,
                StartTime = process.StartTime,
                Duration = process.Elapsed,
                Operation = context.OperationInfo == null ? null : context.OperationInfo.ToString(),
                Destination = context.Destination,
                Client = context.ClientIpAddress,
                Request = context.RequestFile,
                Response = context.ResponseFile,
                Successful = context.ServedSuccessfully,
                Actor = context.RequestUrl == null ? null : context.RequestUrl.ToString(),
            };
        }
    }
}
