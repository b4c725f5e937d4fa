namespace Symphony.Conductor
{
    using Symphony.Conductor.Static;
    using Symphony.ConductorWPF;
    using Symphony.Core;

    /// <summary>Static initializer class for Symphony.Conductor</summary>
    public class Initializer
    {
        /// <summary>Execute the initializer</summary>
        /// <remarks>Call this from your App.xaml.cs</remarks>
        public static void Execute()
        {
            // Run this from App.xaml.cs so that the anchoring happens on the application's UI
            // thread, before debug logging is registered.
            ThreadSafe.AnchorToUIThread();
            DebugView.RegisterDebugLogging(new DebugLogging());
        }

        /// <summary>Gets the product version</summary>
        public static string ProductVersion
        {
            get
            {
                return ("3.2.32.0");
            }
        }

        /// <summary>Get the Synergy build version</summary>
        public static string SynergyBuildVersion
        {
            get
            {
                return ("10.3.3");
            }
        }
    }
}
