#region Imports
using System.Windows;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;
using App.Restraints.Editors;
#endregion

namespace MeldaZa.Products.Wall.Editor.Restraints
{
	/// <summary>
	/// Interaction logic for RestraintsEditorScopePanelView.xaml
	/// </summary>
	internal sealed partial class RestraintsEditorScopePanelView : BaseView, IDockLayoutHost, IPanelView, RestraintsPanelView
	{
		public RestraintsEditorScopePanelView()
		{
			// Must run first: it builds MyPropertiesEditor from the XAML, so Editor returns null
			// until this call completes.
			InitializeComponent();
		}

		/// <summary> The restraints properties editor hosted by this panel </summary>
		public RestraintsPropertiesEditor Editor => MyPropertiesEditor;
	}
}
