using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
    /// <summary>
    /// Runs work on the application (UI) thread and converts layout values. Without a WPF
    /// application (command line, tests) the work runs at once on the calling thread.
    /// </summary>
    public static class LayoutHelper
    {
        private const string Ellipsis = "...";

        /// <summary>
        /// Queues the action on the application thread.
        /// </summary>
        public static void BeginInvokeOnApplicationThread(Action action)
        {
            var dispatcher = ApplicationDispatcher();
            if (dispatcher == null)
            {
                action();
                return;
            }

            dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Queues the action on the application thread at the given priority.
        /// </summary>
        public static void BeginInvokeOnApplicationThread(Action action, DispatcherPriority priority)
        {
            var dispatcher = ApplicationDispatcher();
            if (dispatcher == null)
            {
                action();
                return;
            }

            dispatcher.BeginInvoke(action, priority);
        }

        /// <summary>
        /// Queues the action on the application thread.
        /// </summary>
        public static void BeginInvoke(Action action)
        {
            BeginInvokeOnApplicationThread(action);
        }

        /// <summary>
        /// Runs the action on the application thread and waits for it.
        /// </summary>
        public static void InvokeOnApplicationThread(Action action)
        {
            var dispatcher = ApplicationDispatcher();
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.Invoke(action);
        }

        /// <summary>
        /// Gets whether the calling thread is the application thread (true without an application).
        /// </summary>
        public static bool AppDispatcherCheckAccess()
        {
            var dispatcher = ApplicationDispatcher();
            return dispatcher == null || dispatcher.CheckAccess();
        }

        /// <summary>
        /// Runs the action on the application thread once the delay has passed.
        /// </summary>
        public static void DelayOperation(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => BeginInvokeOnApplicationThread(action), TaskScheduler.Default);
        }

        /// <summary>
        /// Converts a WPF color to a System.Drawing color.
        /// </summary>
        public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Converts a WPF color to a System.Drawing color with the given alpha.
        /// </summary>
        public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color color, byte alpha)
        {
            return System.Drawing.Color.FromArgb(alpha, color.R, color.G, color.B);
        }

        /// <summary>
        /// Shortens a path to at most <paramref name="length"/> characters by replacing its middle
        /// with "...", keeping the start and the file name end.
        /// </summary>
        public static string CompactPath(string path, int length)
        {
            if (string.IsNullOrEmpty(path) || path.Length <= length)
            {
                return path;
            }

            if (length <= Ellipsis.Length)
            {
                return path.Substring(path.Length - Math.Max(length, 0));
            }

            int kept = length - Ellipsis.Length;
            int head = kept / 2;
            int tail = kept - head;
            return path.Substring(0, head) + Ellipsis + path.Substring(path.Length - tail);
        }

        private static Dispatcher ApplicationDispatcher()
        {
            try
            {
                return CurrentApplicationDispatcher();
            }
            catch (FileNotFoundException)
            {
                // PresentationFramework is absent (Mono): there is no application thread.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dispatcher CurrentApplicationDispatcher()
        {
            return Application.Current?.Dispatcher;
        }
    }
}
