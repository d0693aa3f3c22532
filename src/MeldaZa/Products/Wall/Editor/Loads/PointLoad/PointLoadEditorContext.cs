/*
 * Holds the seven point-load values (Ez, forces Px–Pz, moments Mx–Mz) for the selected nodes and
 * writes them to those nodes' point-load assignments for the selected load case. UpdateSelection
 * fills the values from the selection. For one node it uses that node's assignment. For several
 * nodes it uses the value they all share, or null where they differ. With auto-apply on, each
 * accepted value change runs ApplyToCurrentSelection inside an undo action, which replaces loads
 * through AssignLoads and then raises EditionCompleted. Values are checked by validating a
 * throwaway PointLoadAssignmentModel and recording any failure as a property error.
 */
using LoadCaseSelection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using UndoAction = MeldaZa.CoreAssets.GUI.Framework.UndoRedo.UndoAction;
using EditorSupport;
using FluentValidation.Results;
using PointLoadContexts;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Viewports.API;
using ViewportState;

namespace MeldaZa.Products.Wall.Editor.Loads.PointLoad;

internal class PointLoadEditorContext : NotifyPropertyChangedObjectWithValidation, ILoadValidator
{
	readonly IUndoManager undoManager;

	readonly IWallProjectContext projectContext;

	readonly ViewportManager viewports;

	readonly LoadsContext2 loadsContext;

	/// <summary>
	/// The seven load fields are nullable. Null means the selected nodes disagree on that
	/// component, and AssignLoads then keeps each node's own value in replace mode or adds zero in
	/// add mode.
	/// </summary>
	double? ez;
	
	double? px;
	
	double? py;
	
	double? pz;
	
	double? mx;
	
	double? my;
	
	double? mz;
	
	/// <summary>
	/// True only while UpdateSelection runs, so ApplyAutomatically ignores the values being loaded
	/// from the model.
	/// </summary>
	bool isUpdatingSelection;
	
	bool replaceExistingLoad;
	
	bool areAnyLoadsSelected;
	
	bool disableKeyboardEvents;
	
	bool autoApply;
	
	int numberOfSelectedNodes;

	/// <summary>
	/// The load case seen by the last UpdateSelection; together with an unchanged node set, it lets
	/// a repeated call return early.
	/// </summary>
	string lastLoadCase;

	bool isLoadsSectionExpanded;

	bool areLoadsZero;

	/// <summary>
	/// Shows "-" when nothing is selected, the node id for one node and "- var -" for several.
	/// </summary>
	string selectedNodeId = "-";

	readonly List<NodeModel> currentSelection = new List<NodeModel>();

	public event EventHandler EditionCompleted;

	public event EventHandler AssignedInvalidLoad;

	public bool IsLoadsSectionExpanded
	{
		get => isLoadsSectionExpanded;
		set
		{
			isLoadsSectionExpanded = value;
			RaisePropertyChanged(nameof(IsLoadsSectionExpanded));
		}
	}

	public bool AreLoadsZero
	{
		get => areLoadsZero;
		set => SetProperty(ref areLoadsZero, value, nameof(AreLoadsZero));
	}

	#region Loads
	public double? Ez
	{
		get => ez;
		set
		{
			// An invalid value is rejected before it is stored, so the old value stays and
			// ValidateProperty's error remains; null skips validation. Unlike the other six
			// setters, this one does not refresh AreLoadsZero, which looks only at forces and
			// moments.
			if (value.HasValue && !ValidateProperty(value.Value, nameof(Ez)))
				return;
			double? present = ez;
			double? future = value;
			if (present == future)
				return;
			ez = value;
			ApplyAutomatically();
			RaisePropertyChanged(nameof(Ez));
		}
	}

	public double? Px
	{
		get => px;
		set
		{
			if (value.HasValue && !ValidateProperty(value.Value, nameof(Px)))
				return;
			double? present = px;
			double? future = value;
			if (present != future)
			{
				px = value;
				ApplyAutomatically();
				RaisePropertyChanged(nameof(Px));
			}
			// Runs even when the value is unchanged.
			UpdateAreLoadsZero();
		}
	}

	public double? Py
	{
		get => py;
		set
		{
			if (value.HasValue && !ValidateProperty(value.Value, nameof(Py)))
				return;
			double? present = py;
			double? future = value;
			if (present != future)
			{
				py = value;
				ApplyAutomatically();
				RaisePropertyChanged(nameof(Py));
			}
			UpdateAreLoadsZero();
		}
	}

	public double? Pz
	{
		get => pz;
		set
		{
			if (value.HasValue && !ValidateProperty(value.Value, nameof(Pz)))
				return;
			double? present = pz;
			double? future = value;
			if (present != future)
			{
				pz = value;
				ApplyAutomatically();
				RaisePropertyChanged(nameof(Pz));
			}
			UpdateAreLoadsZero();
		}
	}

	public double? Mx {
		get => mx;
		set
		{
			if (value.HasValue && !ValidateProperty(value.Value, nameof(Mx)))
				return;
			double? present = mx;
			double? future = value;
			if (present != future)
			{
				mx = value;
				ApplyAutomatically();
				RaisePropertyChanged(nameof(Mx));
			}
			UpdateAreLoadsZero();
		}
	}

	public double? My
	{
		get => my;
		set
		{
			if (value.HasValue && !ValidateProperty(value.Value, nameof(My)))
				return;
			double? present = my;
			double? future = value;
			if (present != future)
			{
				my = value;
				ApplyAutomatically();
				RaisePropertyChanged(nameof(My));
			}
			UpdateAreLoadsZero();
		}
	}

	public double? Mz
	{
		get => mz;
		set
		{
			if (value.HasValue && !ValidateProperty(value.Value, nameof(Mz)))
				return;
			double? present = mz;
			double? future = value;
			if (present != future)
			{
				mz = value;
				ApplyAutomatically();
				RaisePropertyChanged(nameof(Mz));
			}
			UpdateAreLoadsZero();
		}
	}

	public bool ReplaceExistingLoad
	{
		get => replaceExistingLoad;
		set
		{
			if (replaceExistingLoad != value)
			{
				replaceExistingLoad = value;
				RaisePropertyChanged(nameof(ReplaceExistingLoad));
			}
		}
	}
	#endregion Loads

	public string SelectedNodeId
	{
		get => selectedNodeId;
		set
		{
			if (selectedNodeId != value)
			{
				selectedNodeId = value;
				RaisePropertyChanged(nameof(SelectedNodeId));
			}
		}
	}

	public int NumberOfSelectedNodes
	{
		get => numberOfSelectedNodes;
		set
		{
			if (numberOfSelectedNodes != value)
			{
				numberOfSelectedNodes = value;
				RaisePropertyChanged(nameof(NumberOfSelectedNodes));
			}
		}
	}

	public IReadOnlyList<NodeModel> CurrentSelection => currentSelection;

	public bool DisableKeyboardEvents
	{
		get => disableKeyboardEvents;
		set => SetProperty(ref disableKeyboardEvents, value, nameof(DisableKeyboardEvents));
	}

	public bool AreAnyLoadsSelected
	{
		get => areAnyLoadsSelected;
		set => SetProperty(ref areAnyLoadsSelected, value, nameof(AreAnyLoadsSelected));
	}

	public PointLoadEditorContext(IUndoManager undoManager, IWallProjectContext projectContext, ViewportManager viewports, LoadsContext2 loadsContext)
	{
		this.undoManager = undoManager;
		this.projectContext = projectContext;
		this.viewports = viewports;
		this.loadsContext = loadsContext;
	}

	public override void HandleBindingValidationError(ValidationErrorEventArgs e)
	{
		base.HandleBindingValidationError(e);
	}

	/// <summary>
	/// Returns early when the nodes and the load case are both unchanged, unless forceUpdate is
	/// set. While lastLoadCase is null, which includes when no load case is selected, every call
	/// reloads.
	/// </summary>
	public void UpdateSelection(IList<NodeModel> value, bool forceUpdate = false, bool notifyTextChanges = true)
	{
		if (!forceUpdate && ListExtensions.SetEquals(currentSelection, value) && lastLoadCase != null)
		{
			if (lastLoadCase == loadsContext.SelectedLoadCase?.Case)
				return;
		}
		lastLoadCase = loadsContext.SelectedLoadCase?.Case;
		// Set before any value changes and cleared in finally. ResetLoads(false) below goes
		// through the property setters, and this flag keeps them from applying to the model.
		isUpdatingSelection = true;
		currentSelection.Clear();
		try
		{
			if (value != null)
				currentSelection.AddRange(value);
			   
			NumberOfSelectedNodes = currentSelection.Count;
			if (value != null && value.Any())
			{
				AreAnyLoadsSelected = true;
				if (value.Count == 1)
				{
					SelectedNodeId = value[0].Id.ToString(CultureInfo.InvariantCulture);
					PointLoadAssignmentModel loading = value[0].Assignments.GetPointLoad(loadsContext.SelectedLoadCase?.Case);
					// A node with no assignment for the load case shows all zeros.
					SetLoads(
						loading?.Ez ?? 0,
						loading?.Px ?? 0,
						loading?.Py ?? 0,
						loading?.Pz ?? 0,
						loading?.Mx ?? 0,
						loading?.My ?? 0,
						loading?.Mz ?? 0);
				}
				else
				{
					// A node without an assignment contributes 0 to each component. For example,
					// Px 5 on one node and no assignment on another gives {5, 0}, so Px becomes
					// null.
					List<PointLoadAssignmentModel> loadings = value.Select(GetAssignment).ToList();
					SelectedNodeId = "- var -";
					SetLoads(GetCommonValue(loadings.Select(_ => _?.Ez ?? 0).ToList()),
						GetCommonValue(loadings.Select(_ => _?.Px ?? 0).ToList()),
						GetCommonValue(loadings.Select(_ => _?.Py ?? 0).ToList()),
						GetCommonValue(loadings.Select(_ => _?.Pz ?? 0).ToList()),
						GetCommonValue(loadings.Select(_ => _?.Mx ?? 0).ToList()),
						GetCommonValue(loadings.Select(_ => _?.My ?? 0).ToList()),
						GetCommonValue(loadings.Select(_ => _?.Mz ?? 0).ToList()));
				}
				if (notifyTextChanges)
					UpdateIsLoadsSectionExpanded();
			}
			else
			{
				AreAnyLoadsSelected = false;
				SelectedNodeId = "-";
				ResetLoads(false);
			}
		}
		finally
		{
			isUpdatingSelection = false;
		}
	}

	/// <summary>
	/// Returns the single distinct value or null. For example, {3, 3, 3} gives 3, {3, 4} gives null
	/// and an empty list gives null.
	/// </summary>
	internal static double? GetCommonValue(IList<double> p)
	{
		p = p.Distinct().ToList();
		return p.Count == 1 ? p[0] : (double?)null;
	}

	/// <summary>
	/// ResetLoads(true) writes the fields directly, so switching auto-apply never pushes zeros to
	/// the model.
	/// </summary>
	public void SetAutoApply(bool value)
	{
		autoApply = value;
		ResetLoads(true);
	}

	/// <summary>
	/// Performs the real assignment on args, changing their point loads, and returns whether any
	/// assignment changed.
	/// </summary>
	public bool CanAssignToSelection(IList<NodeModel> args)
	{
		return AssignLoads(args, ReplaceExistingLoad);
	}

	/// <summary>
	/// With clear set, the fields are zeroed and bindings notified without validation or
	/// auto-apply. Otherwise the setters run, so validation and ApplyAutomatically apply unless a
	/// selection update is in progress or auto-apply is off.
	/// </summary>
	public void ResetLoads(bool clear = false)
	{
		if (clear)
		{
			ez = 0;
			px = 0;
			py = 0;
			pz = 0;
			mx = 0;
			my = 0;
			mz = 0;
			RaisePropertyChanged(nameof(Ez));
			RaisePropertyChanged(nameof(Px));
			RaisePropertyChanged(nameof(Py));
			RaisePropertyChanged(nameof(Pz));
			RaisePropertyChanged(nameof(Mx));
			RaisePropertyChanged(nameof(My));
			RaisePropertyChanged(nameof(Mz));
		}
		else
		{
			Ez = 0;
			Px = 0;
			Py = 0;
			Pz = 0;
			Mx = 0;
			My = 0;
			Mz = 0;
		}
		UpdateAreLoadsZero();
		ClearErrors();
	}

	/// <summary>
	/// A null component compares unequal to 0, so a mixed selection counts as having a non-zero
	/// load.
	/// </summary>
	public bool HasNonZeroForceOrMoment()
	{
		return Px != 0 || Py != 0 || Pz != 0 || Mx != 0 || My != 0 || Mz != 0;
	}

	public bool HasNonZeroAnyLoad()
	{
		return Ez != 0 || Px != 0 || Py != 0 || Pz != 0 || Mx != 0 || My != 0 || Mz != 0;
	}

	/// <summary>
	/// Queues the notifications on the application thread; RaiseLoadsChanged also clears all
	/// errors.
	/// </summary>
	public void RefreshOnUiThread()
	{
		LayoutHelper.BeginInvokeOnApplicationThread(RaiseLoadsChanged);
	}

	protected virtual void OnEditionCompleted()
	{
		EditionCompleted?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Writes the fields directly so no auto-apply happens. It then validates each value, treating
	/// null as 0, so errors match the loaded data before the bindings refresh.
	/// </summary>
	void SetLoads(double? ez, double? px, double? py, double? pz, double? mx, double? my, double? mz)
	{
		ClearErrorsIfAny();
		this.ez = ez;
		this.px = px;
		this.py = py;
		this.pz = pz;
		this.mx = mx;
		this.my = my;
		this.mz = mz;
		ValidateProperty(Ez ?? 0, nameof(Ez));
		ValidateProperty(Px ?? 0, nameof(Px));
		ValidateProperty(Py ?? 0, nameof(Py));
		ValidateProperty(Pz ?? 0, nameof(Pz));
		ValidateProperty(Mx ?? 0, nameof(Mx));
		ValidateProperty(My ?? 0, nameof(My));
		ValidateProperty(Mz ?? 0, nameof(Mz));
		RefreshProperties(nameof(Ez), nameof(Px), nameof(Py), nameof(Pz), nameof(Mx), nameof(My), nameof(Mz));
		UpdateAreLoadsZero();
	}

	void UpdateAreLoadsZero()
	{
		AreLoadsZero = !HasNonZeroForceOrMoment();
	}

	/// <summary>
	/// Expands the section when at least one selected node has a non-empty point-load assignment in
	/// the current load case.
	/// </summary>
	void UpdateIsLoadsSectionExpanded()
	{
		string loadCase = loadsContext.SelectedLoadCase?.Case;
		IsLoadsSectionExpanded = currentSelection.Any(_ =>
		{
			PointLoadAssignmentModel loading = _.Assignments.GetPointLoad(loadCase);
			return loading != null && !DefinitionsHelper.IsEmpty(loading);
		});
	}

	/// <summary>
	/// Skipped while a selection loads, with auto-apply off, with nothing selected, or while any
	/// property error exists. Definition changes are applied to the project before the undo action
	/// runs.
	/// </summary>
	void ApplyAutomatically()
	{
		if (isUpdatingSelection || !autoApply || !currentSelection.Any() || HasErrors)
			return;
		WallModelHelper.ApplyDefinitionChanges(projectContext);
		UndoAction.Run(undoManager, ApplyToCurrentSelection);
	}

	/// <summary>
	/// Returns false when there is nothing to assign, no load case is selected, or the active
	/// editor does not show point loads. Replace mode with Px null keeps the node's Px. Add mode
	/// with an existing Px of 2 and an entered Px of 3 gives 5.
	/// </summary>
	bool AssignLoads(IList<NodeModel> value, bool replaceExisting)
	{
		if (value == null || !value.Any() || loadsContext.SelectedLoadCase == null)
			return false;
		IModelEditorViewport activeEditor = viewports.ActiveEditor;
		if (activeEditor is not { EditorContext.RenderOptions.ShowPointLoads: true })
			return false;
        
		bool isPreviousLoadingDifferent = false;
		foreach (NodeModel wall in value)
		{
			PointLoadAssignmentModel loading = wall.Assignments.GetPointLoad(loadsContext.SelectedLoadCase.Case);
			// A node without an assignment gets a new one only if some entered component is
			// non-zero; otherwise the node is skipped, and adding the assignment itself counts as
			// a change.
			if (loading == null)
			{
				if (!HasNonZeroAnyLoad())
					continue;
				loading = new PointLoadAssignmentModel {LoadCase = loadsContext.SelectedLoadCase.Case};
				wall.Assignments.AddPointLoad(loading);
				isPreviousLoadingDifferent = true;
			}
			double ez = replaceExisting ? Ez ?? loading.Ez : loading.Ez + (Ez ?? 0);
			double px = replaceExisting ? Px ?? loading.Px : loading.Px + (Px ?? 0);
			double py = replaceExisting ? Py ?? loading.Py : loading.Py + (Py ?? 0);
			double pz = replaceExisting ? Pz ?? loading.Pz : loading.Pz + (Pz ?? 0);
			double mx = replaceExisting ? Mx ?? loading.Mx : loading.Mx + (Mx ?? 0);
			double my = replaceExisting ? My ?? loading.My : loading.My + (My ?? 0);
			double mz = replaceExisting ? Mz ?? loading.Mz : loading.Mz + (Mz ?? 0);
			// The first invalid combination stops the loop and returns false, but nodes handled
			// earlier keep their new values.
			if (!IsValidLoad(ez, px, py, pz, mx, my, mz))
			{
				AssignedInvalidLoad?.Invoke(this, EventArgs.Empty);
				return false;
			}
			// Compares against the values the node had before this step.
			isPreviousLoadingDifferent = isPreviousLoadingDifferent || loading.Mx != mx || loading.My != my || loading.Mz != mz || loading.Px != px || loading.Py != py || loading.Pz != pz || loading.Ez != ez;
			loading.Ez = ez;
			loading.Px = px;
			loading.Py = py;
			loading.Pz = pz;
			loading.Mx = mx;
			loading.My = my;
			loading.Mz = mz;
			// Ez alone does not count as a load: it is zeroed when every force and moment is zero,
			// and the now all-zero assignment is removed, which counts as a change.
			if (loading.Px == 0 && loading.Py == 0 && loading.Pz == 0 && loading.Mx == 0 && loading.My == 0 && loading.Mz == 0)
				loading.Ez = 0;
			if (loading is {Ez: 0, Px: 0, Py: 0, Pz: 0, Mx: 0, My: 0, Mz: 0})
				isPreviousLoadingDifferent = wall.Assignments.RemovePointLoad(loadsContext.SelectedLoadCase.Case) || isPreviousLoadingDifferent;
		}
		return isPreviousLoadingDifferent;
	}

	/// <summary>
	/// Sets only the named property on a fresh model by path and validates it, so the other
	/// properties keep their defaults. Only the first failure is kept. The error under that
	/// property name is added or removed to match.
	/// </summary>
	bool ValidateProperty(double value, [CallerMemberName] string propertyName = null)
	{
		PointLoadAssignmentValidator validator = new PointLoadAssignmentValidator(projectContext.Model.CreateReportContext(), null);
		PointLoadAssignmentModel l = new();
		ReflectionHelper.SetPathValue(l, propertyName, value);
		ValidationFailure failure = validator.Validate(l).Errors.FirstOrDefault();
		if (failure == null)
		{
			RemoveError(propertyName);
			return true;
		}
		AddError(propertyName, failure.ErrorMessage);
		return false;
	}

	/// <summary>
	/// Validates the whole combination at once; any failure makes it invalid.
	/// </summary>
	bool IsValidLoad(double ez, double px, double py, double pz, double mx, double my, double mz)
	{
		PointLoadAssignmentValidator validator = new PointLoadAssignmentValidator(projectContext.Model.CreateReportContext(), null);
		PointLoadAssignmentModel l = new PointLoadAssignmentModel
		{
			Px = px,
			Py = py,
			Pz = pz,
			Mx = mx,
			My = my,
			Mz = mz,
			Ez = ez,
		};
		List<ValidationFailure> failures = validator.Validate(l).Errors;
		return EnumerableExtensions.IsNullOrEmpty(failures);
	}

	bool ILoadValidator.IsValid => IsValid;

	PointLoadAssignmentModel GetAssignment(NodeModel _) => _.Assignments.GetPointLoad(loadsContext.SelectedLoadCase?.Case);

	void RaiseLoadsChanged()
	{
		RaisePropertyChanged(nameof(Ez));
		RaisePropertyChanged(nameof(Px));
		RaisePropertyChanged(nameof(Py));
		RaisePropertyChanged(nameof(Pz));
		RaisePropertyChanged(nameof(Mx));
		RaisePropertyChanged(nameof(My));
		RaisePropertyChanged(nameof(Mz));
		ClearErrors();
	}

	/// <summary>
	/// Always replaces. EditionCompleted fires whether or not anything changed or the load was
	/// valid.
	/// </summary>
	bool ApplyToCurrentSelection()
	{
		bool result = AssignLoads(currentSelection, true);
		OnEditionCompleted();
		return result;
	}
}
