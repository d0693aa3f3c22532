/*
 * Finds the application's main window or its active WPF window by matching the Win32 active window
 * handle against the application's open windows, falling back to the main window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

using Vanara.PInvoke;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Windows;

    /// <summary>
    /// Implementation of <see cref="IWindowLocator" />
    /// </summary>
    public sealed class WindowLocator
        : IWindowLocator
    {

        /// <inheritdoc />
        public Window FindMainWindow() => Application.Current?.MainWindow;

        /// <summary>
        /// Gets the active window.
        /// </summary>
        /// <returns>Active window.</returns>
        public Window GetActiveWindow()
        {
            // A zero handle means the calling thread has no active window, so the lookup below is
            // skipped.
            IntPtr handle = User32.GetActiveWindow().DangerousGetHandle();

            Window result = null;
            if (handle != IntPtr.Zero)
            {
                result = Application.Current.Windows
                    .OfType<Window>()
                    .FirstOrDefault(window => new WindowInteropHelper(window).Handle == handle);
            }

            // Without a match this yields the main window, or null when there is no current
            // Application.
            return result ?? this.FindMainWindow();
        }
    }
