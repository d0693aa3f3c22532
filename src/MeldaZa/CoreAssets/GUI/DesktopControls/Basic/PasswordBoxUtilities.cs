/*
 * Attached properties let XAML move keyboard focus to or from a PasswordBox and copy its typed
 * password into the PromptResult of the RadPrompt that contains it. Setting IsFocused stores the
 * new value in the box's Tag, then applies it at once if the box is loaded, or later from a Loaded
 * handler. Setting SendPasswordToPromptResult hooks or unhooks a PasswordChanged handler. Both
 * change callbacks cast their target to PasswordBox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
    public static class PasswordBoxUtilities
    {
        #region Fields

        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(PasswordBoxUtilities),
                new PropertyMetadata(OnIsFocusedChanged));

        public static readonly DependencyProperty SendPasswordToPromptResultProperty =
            DependencyProperty.RegisterAttached("SendPasswordToPromptResult", typeof(bool), typeof(PasswordBoxUtilities),
                new PropertyMetadata(OnSendPasswordToPromptResult));

        #endregion

        #region Attach

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        public static bool GetSendPasswordToPromptResult(DependencyObject obj)
        {
            return (bool) obj.GetValue(SendPasswordToPromptResultProperty);
        }

        public static void SetSendPasswordToPromptResult(DependencyObject obj, bool value)
        {
            obj.SetValue(SendPasswordToPromptResultProperty, value);
        }

        #endregion

        #region Implementations

        private static void PassBox_Loaded(object sender, RoutedEventArgs e)
        {
            var passBox = (PasswordBox) sender;
            SetFocus(passBox);
            // The handler removes itself after its first run, so a later Loaded event does not
            // apply focus again.
            passBox.Loaded -= PassBox_Loaded;
        }

        private static void PassBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passBox = (PasswordBox) sender;
            // PromptResult is rewritten on every change, so it always matches the current
            // password.
            var prompt = passBox.ParentOfType<RadPrompt>();
            prompt.PromptResult = passBox.Password;
        }

        private static void OnIsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var passBox = (PasswordBox) d;
            // Tag holds the latest requested value, so the deferred handler uses it. For example,
            // if IsFocused is set to true and then to false before loading, the box is left
            // unfocused.
            passBox.Tag = e.NewValue;
            if (passBox.IsLoaded)
            {
                SetFocus(passBox);
            }
            else
            {
                passBox.Loaded += PassBox_Loaded;
            }
        }

        private static void OnSendPasswordToPromptResult(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var passBox = (PasswordBox) d;
            // Removing first means setting true twice still leaves only one subscription.
            passBox.PasswordChanged -= PassBox_PasswordChanged;
            if ((bool) e.NewValue)
            {
                passBox.PasswordChanged += PassBox_PasswordChanged;
            }
        }

        private static void SetFocus(PasswordBox passBox)
        {
            // A Tag holding anything but a bool leaves focus untouched.
            if (passBox.Tag != null && passBox.Tag is bool)
            {
                if ((bool) passBox.Tag)
                {
                    Focus(passBox);
                }
                else
                {
                    RemoveFocus(passBox);
                }
            }
        }

        private static void Focus(PasswordBox passBox)
        {
            passBox.Focus();
        }

        private static void RemoveFocus(PasswordBox passBox)
        {
            // This check means setting false does not clear focus that another element holds.
            if (passBox.IsFocused)
            {
                Keyboard.ClearFocus();
            }
        }

        #endregion
    }
}
