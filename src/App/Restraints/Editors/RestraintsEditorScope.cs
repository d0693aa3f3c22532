/*
 * Puts the restraints panel into the editor's scope system under the localized Restraints title.
 * It exposes the panel view model and its view to the base scope, and forwards activation and
 * deactivation to the panel after the base class has handled them.
 */
using App.Diagrams;
using EditorContracts;
using EditorSupport;
using MeldaZa.Products.Wall.Editor.Core;
using WallInfrastructure;

namespace App.Restraints.Editors;

internal sealed class RestraintsEditorScope : EditorScope, IEditorScope, RestraintsScope
{
	private readonly IRestraintsPanelViewModel _restraints;

	public override IPanelViewModel PanelViewModel => _restraints;

	public override IPanelView PanelView => _restraints.View;

	public override bool IsPanelViewCreated => _restraints.IsViewCreated;

	public RestraintsEditorScope(IWallProjectContext projectContext, IRestraintsPanelViewModel restraints)
		: base(MeldaZa.CoreAssets.Localizer.Strings.StringRestraints, projectContext)
	{
		_restraints = restraints;
	}

	public override void Activate(ScopeActivationParameters parameters)
	{
		// The base runs first, so the panel activates only after the scope itself is active.
		base.Activate(parameters);
		_restraints.OnActivated();
	}

	public override void Deactivate(ScopeActivationParameters parameters)
	{
		base.Deactivate(parameters);
		_restraints.OnDeactivated();
	}
}
