using System.Windows.Forms;
using Framework.Util;
using log4net;
using System;
namespace cyviRix.Prm.Client.UtilityLibrary
{
    public static class PrmClientPerformance
    {
        private static PerfCounter pc;

        public static void TakeSnapShot()
        {
            if (pc != null)
                MessageBox.Show(pc.TakeSnapShot(), "GC Snapshot");
        }

        public static void StartSnapShot()
        {
            if (pc != null)
                MessageBox.Show(pc.StartSnapShot(), "GC Snapshot");
        }

        /// <summary>
        /// Shift ends a session with a final snapshot; Control or no session starts a new one;
        /// otherwise a snapshot of the current session is shown.
        /// </summary>
        public static void TakeSnapShot(Keys keyData)
        {
            if ((keyData & Keys.Shift) == Keys.Shift && pc != null)
            {
                MessageBox.Show(pc.TakeSnapShot(), "GC Snapshot");
                pc.Dispose();
                pc = null;
            }
            else if (pc == null || (keyData & Keys.Control) == Keys.Control)
            {
                if (pc != null)
                    pc.Dispose();
                pc = new PerfCounter();
                MessageBox.Show(pc.StartSnapShot(), "GC Snapshot");
            }
            else
                MessageBox.Show(pc.TakeSnapShot(), "GC Snapshot");
        }

        /// <summary>
        /// Replaces the counter without disposing the old one.
        /// </summary>
        public static void Reset()
        {
            pc = new PerfCounter();
        }

        public static PerfCounter PerfCounter { get { return pc; } }
    }
}
