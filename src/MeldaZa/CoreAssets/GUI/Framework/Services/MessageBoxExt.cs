/*
 * Shows a WPF MessageBox while disabling every enabled top-level window on the parent window's
 * thread. Afterwards it re-enables exactly those windows, even if showing the box throws. The
 * short overload passes no default result and no options.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using Vanara.PInvoke;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    public static class MessageBoxExt
    {
        public static MessageBoxResult Show(Window parent, string caption,
            string message, MessageBoxButton buttons, MessageBoxImage image)
        {
            return Show(parent, caption, message, buttons, image, MessageBoxResult.None, MessageBoxOptions.None);
        }

        public static MessageBoxResult Show(Window parent, string caption, string message, MessageBoxButton buttons,
            MessageBoxImage image, MessageBoxResult result, MessageBoxOptions options)
        {
            var children = new List<HWND>();
            try
            {
                var hwnd = new HWND(new WindowInteropHelper(parent).Handle);
                var threadId = User32.GetWindowThreadProcessId(hwnd, out _);

                // The callback returns true so enumeration continues; only enabled windows are
                // recorded, so windows that were already disabled stay disabled.
                User32.EnumThreadWindows(threadId, (hWnd, lParam) =>
                {
                    if (User32.IsWindowEnabled(hWnd))
                    {
                        children.Add(hWnd);
                        User32.EnableWindow(hWnd, false);
                    }

                    return true;
                }, IntPtr.Zero);


                return MessageBox.Show(message, caption, buttons, image, result, options);
            }
            finally
            {
                // Runs even when an exception is thrown, so the windows disabled above are always
                // enabled again.
                children.ForEach(child => User32.EnableWindow(child, true));
            }
        }
    }
}
