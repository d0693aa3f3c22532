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
    }
}
