using System;
using System.Windows;

namespace SymphonyDataExplorer
{
    /// <summary>
    /// Symphony Data Explorer application
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Starts the application
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // WPF requires the STA thread marked on Main.
            new App().Run();
        }

        /// <summary>
        /// Initializes Symphony Conductor and shows the main window
        /// </summary>
        /// <param name="e">Startup arguments</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Runs after base startup and before the main window is created, so the window can
            // rely on it.
            Symphony.Conductor.Initializer.Execute();
            new MainWindow().Show();
        }
    }
}
