using System;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearLoad
{
    /// <summary>
    /// Interaction logic for LinearLoadPanelView.xaml
    /// </summary>
    public sealed partial class LinearLoadPanelView : BaseView, IDockLayoutHost, IPanelView, global::EditorSupport.LinearLoadsView
    {
        public LinearLoadPanelView()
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
