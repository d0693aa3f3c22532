using System.Windows.Controls;
using System.Windows.Data;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Views.StatusBar
{
    /// <summary>
    /// The status bar view of the main window: the unit system and notification menus, the message,
    /// the cursor coordinates and the design code of the status bar items.
    /// </summary>
    internal sealed class StatusBarView : BaseView, IStatusBarView
    {
        public StatusBarView()
        {
            var panel = new DockPanel();
            foreach (string item in new[] { "DesignCode", "CurrentCoordinates" })
            {
                var text = new TextBlock { Margin = new System.Windows.Thickness(12, 2, 6, 2) };
                text.SetBinding(TextBlock.TextProperty, new Binding("StatusBar." + item + ".Value"));
                DockPanel.SetDock(text, Dock.Right);
                panel.Children.Add(text);
            }

            // The unit systems (with "Units settings...") and the published notifications open
            // from menus at the left.
            var units = new RadMenuItem { Header = "Units" };
            units.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("UnitSystemItems"));
            var notifications = new RadMenuItem { Header = "Notifications", DisplayMemberPath = "Message" };
            notifications.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Notifications"));
            var menu = new RadMenu();
            menu.Items.Add(units);
            menu.Items.Add(notifications);
            DockPanel.SetDock(menu, Dock.Left);
            panel.Children.Add(menu);

            var message = new TextBlock { Margin = new System.Windows.Thickness(6, 2, 6, 2) };
            message.SetBinding(TextBlock.TextProperty, new Binding("StatusBar.Message.Value"));
            panel.Children.Add(message);
            Content = panel;
        }
    }
}
