using System;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;

namespace MeldaZa.Products.Wall.Editor.Loads
{
    /// <summary>
    /// Base of the point, line and varying area load panels: passes on the events of their
    /// load-case list.
    /// </summary>
    public class LoadsPanelViewBase : BaseView, IDockLayoutHost
    {
        public event EventHandler LoadCasesIsEnabledChanged;

        public event EventHandler LoadsSelectionChanged;

        protected void LoadCases_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LoadCasesIsEnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void LoadCases_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LoadsSelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
