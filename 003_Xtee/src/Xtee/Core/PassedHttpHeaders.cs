using System;
using System.Collections.Generic;
using System.Text;

namespace Xtee.Core
{
    /// <summary>
    /// Headers passed between messages and requests; Content-Type is among them, while other names
    /// are dropped by CopyHeaders.
    /// </summary>
    public class PassedHttpHeaders
    {
        public List<string> All()
        {
          // A new list is built on each call; header names compare without regard to case.
          return new List<string>() { "Content-Type", "SOAPAction", "Content-Transfer-Encoding", "Mime-Version", "Content-Description" };
        }
    }
}
