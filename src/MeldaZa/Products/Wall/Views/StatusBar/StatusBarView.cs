using System.Windows.Controls;
using System.Windows.Data;
using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Views.StatusBar
{
    /// <summary>
    /// The status bar view of the main window: the message, the cursor coordinates and the design
    /// code of the status bar items.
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

            var message = new TextBlock { Margin = new System.Windows.Thickness(6, 2, 6, 2) };
            message.SetBinding(TextBlock.TextProperty, new Binding("StatusBar.Message.Value"));
            panel.Children.Add(message);
            Content = panel;
        }
    }
}
