/*
 * Code-behind for a XAML-defined view that derives from BaseView and implements three interfaces;
 * construction only loads its markup.
 */
using EditorContracts;
using System.Windows.Controls;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Grid.Tools
{
	public sealed partial class GridEditorScopeToolbarView : MeldaZa.CoreAssets.Wall.Core.Core.App.BaseView, IDockLayoutHost, IPanelView, IGridEditorScopeToolbarView
	{
		public GridEditorScopeToolbarView()
		{
			// InitializeComponent loads the compiled XAML, so named elements stay null until this
			// runs.
			InitializeComponent();
		}
	}
}
