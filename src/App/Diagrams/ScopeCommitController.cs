/*
 * Commits or checks the editing panel of whichever scope is active. Scopes are tested in a fixed
 * order: project, grid, plates, stiffeners, nodes, restraints, loads, execute, then select. Only
 * the first active one is acted on. Panel work goes through the mouse-and-keyboard service, which
 * needs the panel as a WPF DependencyObject. The select scope counts only when the active editor
 * has a selection. ScopesManager is assigned through its property after construction and must be
 * set before either public method is called.
 */
using System.Windows;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using WallInfrastructure;
using EditorContracts;
using ViewportState;

namespace App.Diagrams;

internal sealed class ScopeCommitController : ILeftPanelErrorChecker
{
	private readonly IMouseAndKeyboardService mouseAndKeyboardService;

	private readonly ViewportManager viewportManager;

	private IScopesManager scopesManager;

	public IScopesManager ScopesManager
	{
		get
		{
			return scopesManager;
		}
		set
		{
			scopesManager = value;
		}
	}

	public ScopeCommitController(IMouseAndKeyboardService mouseAndKeyboardService, ViewportManager viewportManager)
	{
		this.mouseAndKeyboardService = mouseAndKeyboardService;
		this.viewportManager = viewportManager;
	}

	/// <summary>
	/// Returns true only when a scope is active and its panel is a DependencyObject. Otherwise it
	/// returns false, including when the select scope is active but there is no editor or no
	/// selection.
	/// </summary>
	public bool CommitActiveScope()
	{
		if (ScopesManager.Project.IsActive)
		{
			return CommitPanel(ScopesManager.Project.PanelView);
		}
		if (ScopesManager.Grid.IsActive)
		{
			return CommitPanel(ScopesManager.Grid.PanelView);
		}
		if (ScopesManager.Plates.IsActive)
		{
			return CommitPanel(ScopesManager.Plates.PanelView);
		}
		if (ScopesManager.Stiffeners.IsActive)
		{
			return CommitPanel(ScopesManager.Stiffeners.PanelView);
		}
		if (ScopesManager.Nodes.IsActive)
		{
			return CommitPanel(ScopesManager.Nodes.PanelView);
		}
		if (ScopesManager.Restraints.IsActive)
		{
			return CommitPanel(ScopesManager.Restraints.PanelView);
		}
		if (ScopesManager.Loads.IsActive)
		{
			return CommitPanel(ScopesManager.Loads.PanelView);
		}
		if (ScopesManager.Execute.IsActive)
		{
			return CommitPanel(ScopesManager.Execute.PanelView);
		}
		if (ScopesManager.Select.IsActive && (viewportManager.ActiveEditor?.EditorContext.Selection.HasAnySelection() ?? false))
		{
			return CommitPanel(ScopesManager.Select.PanelView);
		}
		return false;
	}

	/// <summary>
	/// Each check flag lets a caller skip one scope. When a scope is skipped, the search falls
	/// through to later scopes even if that scope is active. The select scope has no flag.
	/// </summary>
	public bool HasScopeErrors(bool validate, bool checkProject = true, bool checkGrid = true, bool checkPlates = true, bool checkStiffeners = true, bool checkNodes = true, bool checkRestraints = true, bool checkLoads = true, bool checkExecute = true)
	{
		if (checkProject && ScopesManager.Project.IsActive)
		{
			return PanelHasErrors(ScopesManager.Project.PanelView);
		}
		if (checkGrid && ScopesManager.Grid.IsActive)
		{
			// Grid errors come from the panel view first; when the panel is clean, they come from
			// its view model, cast to ScopePanelViewModel.
			if (!PanelHasErrors(ScopesManager.Grid.PanelView))
			{
				ScopePanelViewModel gridPanelViewModel = (ScopePanelViewModel)ScopesManager.Grid.PanelViewModel;
				return gridPanelViewModel.HasErrors();
			}
			return true;
		}
		if (checkPlates && ScopesManager.Plates.IsActive)
		{
			return PanelHasErrors(ScopesManager.Plates.PanelView);
		}
		if (checkStiffeners && ScopesManager.Stiffeners.IsActive)
		{
			return PanelHasErrors(ScopesManager.Stiffeners.PanelView);
		}
		if (checkNodes && ScopesManager.Nodes.IsActive)
		{
			return PanelHasErrors(ScopesManager.Nodes.PanelView);
		}
		if (checkRestraints && ScopesManager.Restraints.IsActive)
		{
			return PanelHasErrors(ScopesManager.Restraints.PanelView);
		}
		if (checkLoads && ScopesManager.Loads.IsActive)
		{
			return PanelHasErrors(ScopesManager.Loads.PanelView);
		}
		if (checkExecute && ScopesManager.Execute.IsActive)
		{
			return PanelHasErrors(ScopesManager.Execute.PanelView);
		}
		if (ScopesManager.Select.IsActive)
		{
			return (viewportManager.ActiveEditor?.EditorContext.Selection.HasAnySelection() ?? false) && PanelHasErrors(ScopesManager.Select.PanelView);
		}
		return false;
	}

	private bool CommitPanel(IPanelView panelView)
	{
		if (panelView is DependencyObject dependencyObject)
		{
			mouseAndKeyboardService.CommitOrCancelEdition(dependencyObject, true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A panel that is not a DependencyObject is passed on as null.
	/// </summary>
	private bool PanelHasErrors(IPanelView panelView)
	{
		return mouseAndKeyboardService.HasErrors(panelView as DependencyObject, false, true, false, true);
	}
}
