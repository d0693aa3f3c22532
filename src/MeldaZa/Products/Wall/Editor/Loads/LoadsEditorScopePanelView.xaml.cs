/*
 * Code-behind for a XAML-defined loads panel view that derives from BaseView and declares docking,
 * panel and loads-panel interfaces; its only code here is the constructor.
 */
#region Imports


using MeldaZa.CoreAssets.Wall.Core.Core.App;

using VisualTree;
using WallInfrastructure;

#endregion Imports

namespace MeldaZa.Products.Wall.Editor.Loads
{
    using System.Windows.Controls;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for LoadsEditorScopePanelView.xaml
    /// </summary>
    public sealed partial class LoadsEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, EditorContracts.ILoadsPanelView
    {
        public LoadsEditorScopePanelView()
        {
            // InitializeComponent, generated from the XAML, builds the markup's elements, so named
            // controls stay null until it runs.
            this.InitializeComponent();
        }
    }
}
