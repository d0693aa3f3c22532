/*
 * Shows the application's message boxes through the WPF MessageBox, plus a plain window that
 * closes itself on a timer. The caption defaults to the application name from
 * IApplicationInfoProvider. Most overloads funnel into the full Show, which counts open boxes
 * around the blocking call so that IsAnyMessageBoxOpen reads true while one is up. Calls without
 * an owner use ActiveWindow, and the async variant moves the call onto the application dispatcher.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// <see cref="IDialogService"/> over the WPF message box.
    /// </summary>
    public sealed class DialogService : IDialogService
    {
        private readonly IApplicationInfoProvider applicationInfo;
        /// <summary>
        /// Message boxes now open through the full Show. It goes above one only when Show is
        /// entered again before an earlier call returns. The timed overload leaves it unchanged.
        /// </summary>
        private int openMessageBoxes;

        public DialogService(IApplicationInfoProvider applicationInfo)
        {
            this.applicationInfo = applicationInfo ?? throw new ArgumentNullException(nameof(applicationInfo));
        }

        public Window ActiveWindow
        {
            get
            {
                var application = Application.Current;
                // Takes the first window whose IsActive is set and falls back to MainWindow when
                // none is active. It is null when there is no current Application.
                return application?.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive) ?? application?.MainWindow;
            }
        }

        public Window MainWindow => Application.Current?.MainWindow;

        public bool IsAnyMessageBoxOpen => openMessageBoxes > 0;

        public string PrepareMessage(string message, string details)
        {
            // With details blank, the message comes back as given, even if null. With only the
            // message blank, the details stand alone. Otherwise a blank line separates them: "Save
            // failed" and "Disk full" give "Save failed", two newlines, then "Disk full".
            if (string.IsNullOrWhiteSpace(details))
            {
                return message;
            }

            if (string.IsNullOrWhiteSpace(message))
            {
                return details;
            }

            return message + Environment.NewLine + Environment.NewLine + details;
        }

        public MessageBoxResult Show(Window owner, string message, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(owner, message, applicationInfo.ApplicationName, button, icon);
        }

        public MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions options = MessageBoxOptions.None)
        {
            // The count goes up before the blocking call and down in finally, so an exception from
            // MessageBox.Show still restores it.
            openMessageBoxes++;
            try
            {
                return owner == null
                    ? MessageBox.Show(message, caption, button, icon, defaultResult, options)
                    : MessageBox.Show(owner, message, caption, button, icon, defaultResult, options);
            }
            finally
            {
                openMessageBoxes--;
            }
        }

        public MessageBoxResult Show(string message, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions options = MessageBoxOptions.None)
        {
            return Show(ActiveWindow, message, applicationInfo.ApplicationName, button, icon, defaultResult, options);
        }

        public MessageBoxResult Show(TimeSpan duration, Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon,
            MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            // A plain window without buttons, closed by a timer.
            var window = new Window
            {
                Title = caption,
                Content = new TextBlock { Text = message, Margin = new Thickness(16), TextWrapping = TextWrapping.Wrap },
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
                Owner = owner,
            };
            // The timer ticks on the calling thread's dispatcher. Stopping it in the handler makes
            // it close the window only once.
            var timer = new DispatcherTimer { Interval = duration };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                window.Close();
            };
            // Show is not modal, so the method returns defaultResult right away without waiting
            // for the user.
            window.Show();
            timer.Start();
            return defaultResult;
        }

        public MessageBoxResult ShowExt(Window owner, string caption, string message, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(owner, message, caption, button, icon);
        }

        public Task<MessageBoxResult> ShowExtAsync(Func<Window> owner, string caption, string message, MessageBoxButton button, MessageBoxImage icon)
        {
            // Falls back to the calling thread's dispatcher when no Application exists.
            var dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            // The owner delegate is invoked inside the dispatched call, so the owner window is
            // read on the dispatcher's thread. The task completes with the button the user chose.
            return dispatcher.InvokeAsync(() => ShowExt(owner?.Invoke(), caption, message, button, icon)).Task;
        }

        public void Error(Window owner, string message)
        {
            Show(owner, message, applicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void Error(string message)
        {
            // Without an owner, ActiveWindow is used, and a null there gives an ownerless box.
            Error(ActiveWindow, message);
        }

        public void Warning(Window owner, string message)
        {
            Show(owner, message, applicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void Info(Window owner, string message)
        {
            Show(owner, message, applicationInfo.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public void InvalidateWindow(Window window)
        {
            if (window == null)
            {
                return;
            }

            // InvalidateVisual marks the window for redraw, and UpdateLayout then runs the pending
            // layout pass at once. A null window is ignored.
            window.InvalidateVisual();
            window.UpdateLayout();
        }
    }
}
