/*
 * Makes a left click on a pane group's header activate its selected pane, while swallowing clicks
 * on the header's bottom edge and rapid repeat clicks. OnApplyTemplate hooks the handler onto the
 * template's header border, and the handler keeps the last click time between calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Docking
{
    public sealed class CustomRadPaneGroup : RadPaneGroup
    {
        private Border headerContainer;

        public override void OnApplyTemplate()
        {
            headerContainer = GetTemplateChild("HeaderContainer") as Border;

            if (headerContainer != null)
            {
                headerContainer.PreviewMouseLeftButtonDown += Border_PreviewMouseLeftButtonDown;
            }

            base.OnApplyTemplate();
        }

        private DateTime lastLeftMouseButtonClick = DateTime.MinValue;
        private readonly TimeSpan clickTimeout = TimeSpan.FromMilliseconds(300);

        private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PaneHeader inner = headerContainer.Child as PaneHeader;

            if (inner != null)
            {
                Point p = e.GetPosition(inner);
                // Clicks in the header's bottom 2 pixels are swallowed; with a height of 24, any Y
                // from 22 up counts.
                if (p.Y >= inner.ActualHeight - 2)
                {
                    e.Handled = true;
                    return;
                }
            }

            // ignore double click
            if ((DateTime.Now - lastLeftMouseButtonClick) < clickTimeout)
            {
                // Updating the time here means a run of clicks, each within 300 ms of the last, is
                // swallowed.
                lastLeftMouseButtonClick = DateTime.Now;
                e.Handled = true;
                return;
            }

            lastLeftMouseButtonClick = DateTime.Now;

            RadPane activePane = PaneHeader?.SelectedPane;
            if (activePane != null
                && !activePane.IsActive)
            {
                activePane.IsActive = true;
                // The click is marked handled only when it activates the pane, so clicks on an
                // already active pane pass on.
                e.Handled = true;
            }
        }
    }
}
