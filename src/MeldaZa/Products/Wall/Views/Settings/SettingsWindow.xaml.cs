using System.Windows.Controls;
using MeldaZa.Products.Wall.ViewModels.Settings;
using MeldaZa.Products.Wall.Views.Core;
using Telerik.Windows.Controls;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Settings
{
    /// <summary>
    /// The settings window: the tree of settings panels, the active panel, and OK, Apply and
    /// Cancel.
    /// </summary>
    internal sealed partial class SettingsWindow : TreeWindowView, IPanelView, SettingsOperation
    {
        public SettingsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Text typed in the panels but not yet pushed to the view models is replaced by their
        /// values again.
        /// </summary>
        public void CancelOperation()
        {
            foreach (TextBox textBox in this.ChildrenOfType<TextBox>())
            {
                textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
            }
        }

        private void PanelsTree_OnSelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // A plain TreeView's SelectedItem cannot be bound, so a picked item is handed to the
            // view model here, which makes its panel the active one.
            if (DataContext is SettingsWindowViewModel viewModel)
            {
                viewModel.SelectedTreeItem = e.NewValue as MeldaZa.Products.Wall.ViewModels.Dto.ProjectDataTreeItem;
            }
        }
    }
}
