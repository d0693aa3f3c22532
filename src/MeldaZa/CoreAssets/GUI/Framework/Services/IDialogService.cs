using System;
using System.Threading.Tasks;
using System.Windows;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Message boxes of the application.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Gets the active window of the application (the main window when none is active).
        /// </summary>
        Window ActiveWindow { get; }

        /// <summary>
        /// Gets the main window of the application.
        /// </summary>
        Window MainWindow { get; }

        /// <summary>
        /// Gets whether a message box of this service is open.
        /// </summary>
        bool IsAnyMessageBoxOpen { get; }

        /// <summary>
        /// Joins a message and its details into one message box text.
        /// </summary>
        string PrepareMessage(string message, string details);

        MessageBoxResult Show(Window owner, string message, MessageBoxButton button, MessageBoxImage icon);

        MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions options = MessageBoxOptions.None);

        MessageBoxResult Show(string message, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions options = MessageBoxOptions.None);

        /// <summary>
        /// Shows a message that closes itself after <paramref name="duration"/>; returns the default result at once.
        /// </summary>
        MessageBoxResult Show(TimeSpan duration, Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult = MessageBoxResult.None);

        MessageBoxResult ShowExt(Window owner, string caption, string message, MessageBoxButton button, MessageBoxImage icon);

        /// <summary>
        /// Shows the message box on the application thread, with the owner read there.
        /// </summary>
        Task<MessageBoxResult> ShowExtAsync(Func<Window> owner, string caption, string message, MessageBoxButton button, MessageBoxImage icon);

        void Error(Window owner, string message);

        void Error(string message);

        void Warning(Window owner, string message);

        void Info(Window owner, string message);

        /// <summary>
        /// Redraws a window after a dialog closed over it.
        /// </summary>
        void InvalidateWindow(Window window);
    }
}
