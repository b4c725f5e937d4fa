namespace Symphony.Conductor.Static
{
    using System;
    using System.Windows.Threading;

    /// <summary>Thread state shared by the Conductor classes</summary>
    public static class ThreadSafe
    {
        /// <summary>Gets or sets whether we run as a server, so there is no UI to notify</summary>
        public static bool RunningAsServer { get; set; }

        /// <summary>True when this thread has called s_server_thread_init</summary>
        [ThreadStatic]
        public static bool ThreadHasRunOnce;

        /// <summary>Gets the dispatcher for the UI thread</summary>
        public static UIThreadDispatcher BaseUIDispatcher { get; } = new UIThreadDispatcher();

        /// <summary>Anchor the UI dispatcher to the current thread</summary>
        /// <remarks>Called by Initializer.Execute on the UI thread</remarks>
        public static void AnchorToUIThread()
        {
            // This must run on the UI thread, because CurrentDispatcher returns the dispatcher of
            // the calling thread.
            BaseUIDispatcher.mDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>Runs actions on the UI thread</summary>
        public class UIThreadDispatcher
        {
            internal Dispatcher mDispatcher;

            /// <summary>Run the action on the UI thread, or inline when not anchored, as a server or on the UI thread</summary>
            /// <param name="operation">action to perform</param>
            public void Dispatch(Action operation)
            {
                // The action runs inline before anchoring, when running as a server, or when
                // already on the UI thread.
                if (mDispatcher == null || RunningAsServer || mDispatcher.CheckAccess())
                {
                    operation();
                }
                else
                {
                    // BeginInvoke queues the action and returns at once, so the caller does not
                    // wait and exceptions surface on the UI thread.
                    mDispatcher.BeginInvoke(operation);
                }
            }
        }
    }
}
