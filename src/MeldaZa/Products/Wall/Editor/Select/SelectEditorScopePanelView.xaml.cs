/*
 * Code-behind for a XAML panel that exposes two editors created by its markup as properties.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall.Editor.Plates;
using StiffenerEditing;
using VisualTree;
using WallInfrastructure;
using SelectScopeViewModels;
using System.Windows;
using System.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Select
{
    sealed partial class SelectEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, SelectToolView
    {
        #region Properties

        public PlatePropertiesEditor SlabPropertiesEditor => MySlabPropertiesEditor;

        /// <summary>
        /// Typed as IPropertiesEditor, so callers see only that interface.
        /// </summary>
        public IPropertiesEditor StiffenersPropertiesEditor => MyStiffenerPropertiesEditor;

        public SelectEditorScopePanelView()
        {
            // Loads the markup and assigns the editor fields both properties return.
            this.InitializeComponent();
        }

        #endregion Properties
    }
}
