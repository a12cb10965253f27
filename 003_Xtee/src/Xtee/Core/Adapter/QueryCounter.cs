/*
 * Counts requests under a lock and pushes a numbered "Request N" entry onto the log4net NDC stack;
 * disposing the returned value pops it.
 */
using System;
using log4net;

namespace Xtee.Core.Adapter {
    public class QueryCounter {    
        int count = 0;

        readonly object queryCounterLock = new object();

        public int Count {
            get { return count; }
        }
       
        public IDisposable Increment() {
            lock ( queryCounterLock ){
                count++;
                return ThreadContext.Stacks[ "NDC" ].Push( "Request " + count );
            }        
        }
    }
}
