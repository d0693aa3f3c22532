using System;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.PointLoad
{
    /// <summary>
    /// Interaction logic for PointLoadPanelView.xaml
    /// </summary>
    public sealed partial class PointLoadPanelView : BaseView, IDockLayoutHost, IPanelView, global::PointLoadContexts.IPointLoadsView
    {
        public PointLoadPanelView()
        {
            InitializeComponent();
        }

        public event EventHandler LoadCasesIsEnabledChanged;

        public event EventHandler LoadsSelectionChanged;

        private void LoadCases_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LoadCasesIsEnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        private void LoadCases_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadsSelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
