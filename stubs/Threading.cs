// Stand-in for Silverlight's System.Windows.Threading.DispatcherTimer on Windows Phone: ticks every
// Interval while started, one Tick at a time as on the UI thread; once Stop returns, no Tick runs.
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// A timer that raises Tick every Interval while started.
    /// </summary>
    public class DispatcherTimer
    {
        private readonly object gate = new object();
        private Timer timer;
        /// <summary>
        /// The time between ticks.
        /// </summary>
        public TimeSpan Interval { get; set; }
        /// <summary>
        /// Raised every Interval while the timer runs.
        /// </summary>
        public event EventHandler Tick;
        /// <summary>
        /// Starts the timer.
        /// </summary>
        public void Start()
        {
            lock (gate)
            {
                if (timer == null)
                {
                    timer = new Timer(OnTimer, null, Interval, Interval);
                }
            }
        }
        /// <summary>
        /// Stops the timer; a Tick that is running ends first.
        /// </summary>
        public void Stop()
        {
            lock (gate)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }
        private void OnTimer(object state)
        {
            lock (gate)
            {
                EventHandler handler = Tick;
                if (timer != null && handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }
}
