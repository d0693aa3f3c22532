using System.Windows.Interop;

namespace MeldaZa.Products.Wall.ViewModels
{
    /// <summary>
    /// Window state checks of the main window view model.
    /// </summary>
    internal static class WindowHelper
    {
        /// <summary>
        /// True while a modal window (ShowDialog) runs on the current thread.
        /// </summary>
        public static bool IsAnyModalWindowOpen()
        {
            return ComponentDispatcher.IsThreadModal;
        }
    }
}
