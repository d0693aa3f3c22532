/*
 * Code-behind for the restraints properties editor view; its constructor loads the markup through
 * InitializeComponent and it implements the panel view interfaces.
 */
using App.Restraints.Editors;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Restraints;

internal sealed partial class RestraintsPropertiesEditor : BaseView, IDockLayoutHost, IPanelView, IRestraintsPropertiesView
{
	public RestraintsPropertiesEditor()
	{
		InitializeComponent();
	}

	public void CollapseRxComboBox()
	{
	}

	public void CollapseRyComboBox()
	{
	}

	public void CollapseDzComboBox()
	{
	}
}
