/*
 * Sets up the main window, which sizes a left panel column from the settings, exposes the viewport
 * docking area, forwards file drops and command bindings, and shows or hides a startup animation.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MainShell;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall.Services;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Views
{
    /// <summary>
    /// The main window: a left panel column sized from the settings and the docking area of the
    /// viewports.
    /// </summary>
    internal sealed partial class MainWindow : WallBaseWindow, IMainWindowDocking
    {
        private readonly ISettingsManager settings;

        public MainWindow(ISettingsManager settings)
        {
            // The settings are kept for the window's lifetime because UpdateLeftColumn reads them
            // on every call, so a missing instance is rejected here rather than on the first
            // resize.
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            InitializeComponent();
            // Drops are re-raised with the window itself as sender, so listeners see this window
            // even when the drop landed on a child element.
            Drop += (sender, e) => DropOccured?.Invoke(this, e);
        }

        public event EventHandler<DragEventArgs> DropOccured;

        public event EventHandler<System.Windows.Controls.ValidationErrorEventArgs> BindingValidationOccurred;

        public RadDocking Docking => DockingHost;

        public void RegisterGlobalCommand(CommandBinding binding)
        {
            CommandBindings.Add(binding);
        }

        public void UpdateLeftColumn(bool contentVisible)
        {
            // LeftPanelWidth is read on each call, so a width changed in the settings takes effect
            // the next time the column is shown; hiding the content sets the width to 0 rather
            // than collapsing the column.
            LeftColumn.Width = new GridLength(contentVisible ? settings.LeftPanelWidth : 0);
        }

        public void StartInitAnimation()
        {
            InitAnimation.Visibility = Visibility.Visible;
        }

        public void StopInitAnimation()
        {
            InitAnimation.Visibility = Visibility.Collapsed;
        }
    }
}
