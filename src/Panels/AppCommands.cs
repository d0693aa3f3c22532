/*
 * Declares two routed UI commands with their keyboard shortcuts. Any WPF element with a matching
 * CommandBinding handles the keystroke through command routing.
 */
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using System.Windows.Controls;

namespace Panels
{
    internal static class AppCommands
    {
        /// <summary>
        /// F10 with no modifier keys raises this command.
        /// </summary>
        public static readonly RoutedUICommand ActivateDynamicInputCommand =
            new RoutedUICommand("Activate Dynamic Input", "ActivateDynamicInput", typeof (AppCommands),
                new InputGestureCollection(new System.Collections.Generic.List<KeyGesture>()
                {
                    new KeyGesture(Key.F10)
                }));

        /// <summary>
        /// Ctrl+R raises this command.
        /// </summary>
        public static readonly RoutedUICommand AddToReportCommand =
            new RoutedUICommand("Add to Report", "AddToReport", typeof (AppCommands),
                new InputGestureCollection(new System.Collections.Generic.List<KeyGesture>()
                {
                    new KeyGesture(Key.R, ModifierKeys.Control)
                }));
    }
}
