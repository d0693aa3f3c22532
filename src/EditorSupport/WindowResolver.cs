namespace EditorSupport
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Interop;
    using Vanara.PInvoke;

    /// <summary>
    /// Resolves windows of the application.
    /// </summary>
    internal sealed class WindowResolver : IWindowProvider
    {
        /// <summary>
        /// Returns the main window of the application.
        /// </summary>
        public Window GetMainWindow()
        {
            // Returns null when no WPF application exists.
            return Application.Current?.MainWindow;
        }

        /// <summary>
        /// Returns the active application window, or the main window if none is active.
        /// </summary>
        public Window GetOwnerWindow()
        {
            // GetActiveWindow gives only a window of the calling thread's message queue, so a
            // foreign active window yields zero here.
            IntPtr handle = User32.GetActiveWindow().DangerousGetHandle();
            Window window = null;

            if (handle != IntPtr.Zero)
            {
                // Matches by native handle; a window that has no handle yet gives zero and never
                // matches.
                window = Application.Current.Windows
                    .OfType<Window>()
                    .FirstOrDefault(item => new WindowInteropHelper(item).Handle == handle);
            }

            // Falls back to the main window when the active window is not a WPF window of this
            // application.
            return window ?? this.GetMainWindow();
        }
    }
}
