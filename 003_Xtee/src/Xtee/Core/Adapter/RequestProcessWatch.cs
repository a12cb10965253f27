/*
 * Times each request and keeps totals across requests. Go starts a RunningProcess, which starts a
 * stopwatch, bumps the shared QueryCounter and pushes the client address and a new request GUID
 * onto log4net context stacks. Disposing it stops the watch, adds the elapsed time to the owner's
 * total, pops those entries and clears HttpContext.Current. One RequestProcessWatch is shared by
 * many RunningProcess instances, so the total is updated under a lock on the owner.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using log4net;

namespace Xtee.Core.Adapter {
    /// <summary>
    /// Class that basically measures the execution time of request processing. Uses stopwatch.
    /// </summary>
    public class RequestProcessWatch {

        static readonly ILog Log = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// Shared by every process started from this watch; its count is RequestCount.
        /// </summary>
        readonly QueryCounter counter = new QueryCounter();
        TimeSpan total = new TimeSpan();

        public int RequestCount {
            get { return counter.Count; }
        }

        public TimeSpan TotalDuration {
            get { return total; }
        }

        public RunningProcess Go( string userHostAddress ) {
            return new RunningProcess( this, userHostAddress );
        }

        /// <summary>
        /// Inner helper class - represents a process that has been started.
        /// Provides basic functionality for "stopping" the process,
        /// by accumulating execution time, thus providing
        /// required functionality.
        /// </summary>
        public class RunningProcess : IDisposable {
            readonly RequestProcessWatch owner;
            Stopwatch stopWatch;
            IDisposable processIncrement;
            IDisposable clientContext;
            IDisposable requestIdContext;
            readonly Guid requestId;
            readonly DateTime startTime;

            public Guid RequestId {
                get { IsDisposed(); return requestId; }
            }

            public DateTime StartTime {
                get { IsDisposed(); return startTime; }
            }

            /// <summary>
            /// Like the other properties, this throws once disposed, so read it before Dispose.
            /// </summary>
            public TimeSpan Elapsed {
                get { IsDisposed(); return stopWatch.Elapsed; }
            }

            bool disposed = false;

            public RunningProcess( RequestProcessWatch owner, string userHostAddress ) {
                this.owner = owner;
                // A null or empty address throws before timing starts or any context entry is
                // pushed, so nothing needs undoing.
                if ( string.IsNullOrEmpty( userHostAddress ) ) {
                    throw new ArgumentNullException( "userHostAddress" );
                }

                stopWatch = Stopwatch.StartNew();
                stopWatch.Start();

                startTime = DateTime.Now;
                // The request is numbered before Client and oid are pushed, so the third request
                // shows "Request 3" in the NDC entry.
                processIncrement = owner.counter.Increment();
                clientContext = ThreadContext.Stacks[ "Client" ].Push( userHostAddress );
                requestId = Guid.NewGuid();

                requestIdContext = ThreadContext.Stacks[ "oid" ].Push( RequestId.ToString() );

                Log.Info( "====== Starting to process request from [" + userHostAddress + "] =====" );
            }

            public void IsDisposed() {
                if ( disposed ) throw new ObjectDisposedException( typeof( RequestProcessWatch.RunningProcess ).Name );
            }

            public void Dispose() {
                Dispose( true );
            }

            void Dispose( bool disposing ) {
                if ( disposing ) {
                    if ( stopWatch != null ) {
                        stopWatch.Stop();
                        // Seconds are rounded to three places, so 1.23456 s prints as 1.235.
                        Log.Info( "====== Finished processing, elapsed seconds : " +
                                                Math.Round( stopWatch.Elapsed.TotalSeconds, 3 ) + " =====" );

                        // Requests end on several threads at once; each adds its time alone.
                        lock ( owner ) owner.total = owner.total.Add( stopWatch.Elapsed );

                        // Nulling the stopwatch makes a second Dispose skip this block, so the
                        // total and the context stacks are touched only once.
                        stopWatch = null;
                        processIncrement.Dispose();
                        processIncrement = null;
                        clientContext.Dispose();
                        clientContext = null;
                        requestIdContext.Dispose();
                        requestIdContext = null;
                        // Clears HttpContext.Current once the request is finished.
                        HttpContext.Current = null;
                    }
                }

                disposed = true;
            }
        }
    }
}
