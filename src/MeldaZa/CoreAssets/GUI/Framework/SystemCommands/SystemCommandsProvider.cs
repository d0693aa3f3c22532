/*
 * Shuts down the WPF application with an exit code, or restarts it by starting the entry assembly
 * as a new process and then exiting with code 0.
 */
using System.Reflection;
using System.Windows;

namespace MeldaZa.CoreAssets.GUI.Framework.SystemCommands
{
    public sealed class SystemCommandsProvider : ISystemCommandsProvider
    {
        public void CloseApplication(int exitCode)
        {
            MyCloseAppliation(exitCode);
        }

        public void RestartApplication()
        {
            System.Diagnostics.Process.Start(Assembly.GetEntryAssembly().Location);
            MyCloseAppliation(0);
        }

        public bool IsExiting { get; private set; }

        private void MyCloseAppliation(int exitCode)
        {
            // Set before Shutdown, so IsExiting is already true while shutdown runs.
            IsExiting = true;
            Application.Current.Shutdown(exitCode);
        }
    }
}
