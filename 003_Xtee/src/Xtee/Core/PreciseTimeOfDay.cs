/*
 * Gives the current time as the DateTime.Now captured at type initialisation plus a Stopwatch's
 * elapsed time. Results therefore advance at Stopwatch resolution and ignore later changes to the
 * system clock. A shared lock serialises the reads.
 */
using System;
using System.Diagnostics;

namespace Xtee.Core
{
    public class PreciseTimeOfDay : IPreciceTimeOfDay
    {
        private static readonly Stopwatch Stopwatch = Stopwatch.StartNew();
        private static readonly DateTime StartTime = DateTime.Now;
        private static readonly object _lock = new object();

        public DateTime Resolve()
        {
            lock (_lock)
            {
                return StartTime.Add(PreciseTimeOfDay.Stopwatch.Elapsed);
            }
        }
    }
}
