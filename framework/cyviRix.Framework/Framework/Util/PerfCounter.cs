using System;
using System.Diagnostics;
using System.Text;

namespace Framework.Util
{
    /// <summary>
    /// Garbage-collector snapshots for tracking memory use (missing framework class, written from its callers):
    /// StartSnapShot sets the baseline, TakeSnapShot reports the change since then.
    /// </summary>
    public class PerfCounter : IDisposable
    {
        /// <summary>
        /// There is one slot per generation, 0 to MaxGeneration; for example, 3 slots when
        /// MaxGeneration is 2.
        /// </summary>
        private readonly int[] startCollections = new int[GC.MaxGeneration + 1];
        private readonly Stopwatch watch = new Stopwatch();
        private long startMemory;

        public PerfCounter()
        {
            StartSnapShot();
        }

        public string StartSnapShot()
        {
            for (int gen = 0; gen < startCollections.Length; gen++)
            {
                startCollections[gen] = GC.CollectionCount(gen);
            }
            // Collection counts are read before this forced collection, so the collection it
            // forces shows up in the next report's counts.
            startMemory = GC.GetTotalMemory(true);
            watch.Restart();
            return string.Format("Snapshot started: {0:#,##0} bytes in use", startMemory);
        }

        public string TakeSnapShot()
        {
            StringBuilder text = new StringBuilder();
            for (int gen = 0; gen < startCollections.Length; gen++)
            {
                text.AppendFormat("Gen {0} collections: {1}", gen, GC.CollectionCount(gen) - startCollections[gen]).AppendLine();
            }
            long memory = GC.GetTotalMemory(true);
            // The difference is signed, for example "+1,024" or "-2,048", and "0" when unchanged.
            return string.Format("After {0:0.0} s: {1:#,##0} bytes in use ({2:+#,##0;-#,##0;0} since start)", watch.Elapsed.TotalSeconds, memory, memory - startMemory)
                + Environment.NewLine + text;
        }

        /// <summary>
        /// This only stops the timer. The collection baseline stays as it was.
        /// </summary>
        public void Dispose()
        {
            watch.Stop();
        }
    }
}
