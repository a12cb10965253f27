/*
 * Returns Environment.MachineName, the local computer's name, as the resolved host name.
 */
using System;

namespace Xtee.Core
{

    public class ClientHostName : IHostName
    {
        #region IHostName Members

        public string Resolve()
        {
            return Environment.MachineName;
        }

        #endregion
    }
}
