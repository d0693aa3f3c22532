using System;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;
using jo;

namespace MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad
{
    /// <summary>
    /// Interaction logic for UniformAreaLoadPanelView.xaml
    /// </summary>
    public sealed partial class UniformAreaLoadPanelView : BaseView, IDockLayoutHost, IPanelView, global::App.AreaLoadEditing.IAssignUniformAreaLoadPopup
    {
        public UniformAreaLoadPanelView()
        {
            InitializeComponent();
        }
        #region IUniformAreaLoadView

        /// <summary>
        /// Both events pass EventArgs.Empty, so listeners must read the new enabled state or
        /// selection from the view themselves.
        /// </summary>
        public event EventHandler LoadCasesIsEnabledChanged;
        public event EventHandler LoadsSelectionChanged;

        protected void OnLoadCasesIsEnabledChanged()
        {
            LoadCasesIsEnabledChanged?.Invoke(this, EventArgs.Empty);
        }
        protected void OnLoadsSelectionChanged()
        {
            LoadsSelectionChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion IUniformAreaLoadView
        #region Loads Cases events
        /// <summary>
        /// Wired by name from the XAML, so renaming it here alone breaks the build. Fires on both
        /// enabling and disabling.
        /// </summary>
        private void LoadCases_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnLoadCasesIsEnabledChanged();
        }

        private void LoadCases_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnLoadsSelectionChanged();
        }
        #endregion Loads Cases
    }
}
