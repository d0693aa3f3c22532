using MeldaZa.Products.Wall.ViewModels.Definitions;
using MeldaZa.Products.Wall.Views.Core;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Definitions
{
    /// <summary>
    /// The definitions window: the tree of definition panels, the active panel, and OK, Apply and
    /// Cancel.
    /// </summary>
    internal sealed partial class DefinitionsWindow : TreeWindowView, IPanelView, IDefinitionsView
    {
        public DefinitionsWindow()
        {
            InitializeComponent();
        }

        private void PanelsTree_OnSelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // A plain TreeView's SelectedItem cannot be bound, so a picked item is handed to the
            // view model here, which makes its panel the active one.
            if (DataContext is DefinitionsWindowViewModel viewModel)
            {
                viewModel.SelectedTreeItem = e.NewValue as MeldaZa.Products.Wall.ViewModels.Dto.ProjectDataTreeItem;
            }
        }
    }
}
