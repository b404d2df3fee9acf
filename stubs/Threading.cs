// Stand-in for Silverlight's System.Windows.Threading on Windows Phone: a Dispatcher that runs the
// actions handed to it one at a time, in order, on its own thread (the UI thread), and
// Deployment.Current that holds it; a DispatcherTimer that ticks every Interval on that thread while
// started; once Stop returns, no Tick runs.
using System.Collections.Concurrent;
using System.Threading;

namespace System.Windows
{
    /// <summary>
    /// The running app.
    /// </summary>
    public sealed class Deployment
    {
        /// <summary>
        /// The running app.
        /// </summary>
        public static Deployment Current { get; } = new Deployment();
        /// <summary>
        /// The dispatcher of the app's UI thread.
        /// </summary>
        public System.Windows.Threading.Dispatcher Dispatcher { get; } = new System.Windows.Threading.Dispatcher();
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// Runs actions one at a time, in the order given, on the UI thread.
    /// </summary>
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> actions = new BlockingCollection<Action>();
        private readonly Thread thread;
        internal Dispatcher()
        {
            thread = new Thread(() =>
            {
                foreach (Action action in actions.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// Hands an action to the UI thread and returns at once.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            actions.Add(a);
        }
        /// <summary>
        /// Whether the caller runs on the UI thread.
        /// </summary>
        public bool CheckAccess()
        {
            return Thread.CurrentThread == thread;
        }
    }

    /// <summary>
    /// A timer that raises Tick on the UI thread every Interval while started.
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
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                lock (gate)
                {
                    EventHandler handler = Tick;
                    if (timer != null && handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            });
        }
    }
}
