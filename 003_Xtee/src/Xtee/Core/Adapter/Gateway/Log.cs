/*
 * One row of the Liiklus_Log table as returned by Dao.OtsiLogisid. Date is nullable, while
 * RequestId is not.
 */
using System;

namespace Xtee.Core.Adapter.Gateway
{
    public class Log
    {
        public Guid RequestId { get; set; }

        public DateTime? Date { get; set; }

        public string Message { get; set; }

        public string Client { get; set; }

        public string Level { get; set; }

        public string Logger { get; set; }

        public string Exception { get; set; }

    }
}
