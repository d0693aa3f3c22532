/*
 * View model behind the grid generator dialog. It holds start offsets and spacing strings for
 * vertical and horizontal grid lines, re-validates spacing text on every assignment, and on
 * Generate turns the text into positions and adds grid lines to the project model as one undo
 * step. RefreshSpacingForUnits shows the window and reloads the unit defaults when the project's
 * dimension unit has changed or errors were pending. Every model change resets all fields to those
 * defaults. ValidateField, the generation checks and RefreshSpacingForUnits share the base class's
 * error store, so an error added in one place blocks generation everywhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using App.Diagrams;
using CustomEntities;
using EditorSupport;
using GridSpacing;
using Panels;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Validation;
using Telerik.Windows.Controls;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Grid.Generator;

internal sealed class GridGeneratorViewModel : ViewModel2<EditorContracts.IGridGeneratorView>, INotifyPropertyChanged, IViewHost<EditorContracts.IGridGeneratorView>, EditorContracts.IGridGeneratorViewModel
{
	/// <summary>
	/// Supplies GridLinesPerDirection, the cap on grid lines in one direction that
	/// ExceedsGridLineLimit checks against.
	/// </summary>
	private readonly IWallLimits _wallLimits;

	private bool _generateVertical;

	private bool _generateHorizontal;

	private double _horizontalStart;

	private double _verticalStart;

	private string _verticalSpacing;

	private string _horizontalSpacing;

	private bool _removeExistingGridLines;

	/// <summary>
	/// Null until the first RefreshSpacingForUnits call, so that call always loads defaults. The
	/// constructor's ResetValues does not set it.
	/// </summary>
	private LengthUnit? _lastUnit;

	private readonly DelegateCommand _closeCommand;

	private readonly DelegateCommand _generateCommand;

	private readonly SpacingParser _spacingParser = new SpacingParser();

	public DelegateCommand CloseCommand => _closeCommand;

	public DelegateCommand GenerateCommand => _generateCommand;

	public bool GenerateVertical
	{
		get
		{
			return _generateVertical;
		}
		set
		{
			if (_generateVertical == value)
			{
				return;
			}
			_generateVertical = value;
			// Replacing an invalid spacing with the unit default goes through the setter and
			// re-runs ValidateField. That clears the error when the default parses and lies in
			// range, so a disabled direction stops keeping HasErrors true.
			if (!value)
			{
				if (CheckIfPropertyHasErrors("VerticalStart"))
				{
					VerticalStart = 0.0;
				}
				if (CheckIfPropertyHasErrors("VerticalSpacing"))
				{
					LengthUnit dimensionStructure = base.Project.Model.Units.DimensionStructure;
					VerticalSpacing = SpacingDefaults.GetDefaultSpacing(dimensionStructure).Vertical;
				}
			}
			RaisePropertyChanged("GenerateVertical");
		}
	}

	public bool GenerateHorizontal
	{
		get
		{
			return _generateHorizontal;
		}
		set
		{
			if (_generateHorizontal == value)
			{
				return;
			}
			_generateHorizontal = value;
			if (!value)
			{
				if (CheckIfPropertyHasErrors("HorizontalStart"))
				{
					HorizontalStart = 0.0;
				}
				if (CheckIfPropertyHasErrors("HorizontalSpacing"))
				{
					LengthUnit dimensionStructure = base.Project.Model.Units.DimensionStructure;
					HorizontalSpacing = SpacingDefaults.GetDefaultSpacing(dimensionStructure).Horizontal;
				}
			}
			RaisePropertyChanged("GenerateHorizontal");
		}
	}

	public double HorizontalStart
	{
		get
		{
			return _horizontalStart;
		}
		set
		{
			_horizontalStart = value;
			ValidateField("HorizontalStart");
			RaisePropertyChanged("HorizontalStart");
		}
	}

	public double VerticalStart
	{
		get
		{
			return _verticalStart;
		}
		set
		{
			_verticalStart = value;
			ValidateField("VerticalStart");
			RaisePropertyChanged("VerticalStart");
		}
	}

	public string VerticalSpacing
	{
		get
		{
			return _verticalSpacing;
		}
		set
		{
			// There is no equality check, so even the same text is re-parsed and re-validated and
			// the error state always matches the current string.
			_verticalSpacing = value;
			ValidateField("VerticalSpacing");
			RaisePropertyChanged("VerticalSpacing");
		}
	}

	public string HorizontalSpacing
	{
		get
		{
			return _horizontalSpacing;
		}
		set
		{
			_horizontalSpacing = value;
			ValidateField("HorizontalSpacing");
			RaisePropertyChanged("HorizontalSpacing");
		}
	}

	public bool RemoveExistingGridLines
	{
		get
		{
			return _removeExistingGridLines;
		}
		set
		{
			if (_removeExistingGridLines != value)
			{
				_removeExistingGridLines = value;
				RaisePropertyChanged("RemoveExistingGridLines");
			}
		}
	}

	public GridGeneratorViewModel(Lazy<EditorContracts.IGridGeneratorView> view, IServiceContainer services, IWallLimits wallLimits)
		: base(view, services)
	{
		_wallLimits = wallLimits;
		// CanGenerate always returns true, so the command stays enabled; all blocking checks
		// happen inside OnGenerate.
		_generateCommand = new DelegateCommand(OnGenerate, CanGenerate);
		_closeCommand = new DelegateCommand(OnClose);
		// Fields are set directly without notifications, and the defaults are not run through
		// ValidateField.
		ResetValues(raiseNotifications: false);
		// Every model change resets the dialog to defaults and discards what the user typed.
		base.Project.ModelChanged += OnModelChanged;
	}

	public void RefreshSpacingForUnits()
	{
		LengthUnit dimensionStructure = base.Project.Model.Units.DimensionStructure;
		// HasErrors is captured before ClearErrors so that pending errors still force a reload of
		// the defaults. Example: switching the unit from Meter to Millimeter sets the spacings to
		// "2x4500" and "5000 4x4000".
		bool hasErrors = base.HasErrors;
		if (CheckIfPropertyHasErrors("HorizontalStart"))
		{
			HorizontalStart = 0.0;
		}
		if (CheckIfPropertyHasErrors("VerticalStart"))
		{
			VerticalStart = 0.0;
		}
		ClearErrors();
		if (dimensionStructure != _lastUnit || hasErrors)
		{
			SpacingDefaults.SpacingPair defaults = SpacingDefaults.GetDefaultSpacing(dimensionStructure);
			// The backing fields are written directly, skipping ValidateField. The errors were
			// just cleared and the new text comes from the defaults table.
			_verticalSpacing = defaults.Vertical;
			_horizontalSpacing = defaults.Horizontal;
			RaisePropertyChanged("VerticalSpacing");
			RaisePropertyChanged("HorizontalSpacing");
			_lastUnit = dimensionStructure;
		}
		// View must be a Window for this cast to succeed.
		Window window = (Window)(object)base.View;
		window.InvalidateVisual();
		base.View.SetOwner(base.Services.WindowLocator.GetMainWindow());
		base.View.Show();
	}

	private void ResetValues(bool raiseNotifications)
	{
		SpacingDefaults.SpacingPair defaults = SpacingDefaults.GetDefaultSpacing(base.Project.Model.Units.DimensionStructure);
		_generateHorizontal = true;
		_generateVertical = true;
		_verticalStart = 0.0;
		_horizontalStart = 0.0;
		_verticalSpacing = defaults.Vertical;
		_horizontalSpacing = defaults.Horizontal;
		if (raiseNotifications)
		{
			RaisePropertyChanged("GenerateHorizontal");
			RaisePropertyChanged("GenerateVertical");
			RaisePropertyChanged("VerticalSpacing");
			RaisePropertyChanged("HorizontalSpacing");
			RaisePropertyChanged("VerticalStart");
			RaisePropertyChanged("HorizontalStart");
		}
	}

	private void ValidateField([CallerMemberName] string propertyName = null)
	{
		// Only the two spacing properties are validated; start names return here with their errors
		// left unchanged.
		if (propertyName != "HorizontalSpacing" && propertyName != "VerticalSpacing")
		{
			return;
		}
		string spacing = ((propertyName == "HorizontalSpacing") ? HorizontalSpacing : VerticalSpacing);
		IList<double> val = null;
		// Any exception from the parser is swallowed, leaving val null, which is reported below as
		// a format error.
		Ignore.Run<Exception>(new Action(() => val = _spacingParser.ParseSpacings(base.Project.Model.Units.Metadata.DimensionStructureFormatter, spacing)), (ILogger)null);
		MeldaZa.Products.Wall.Model.Validation.Core.GridLineRules issuesRegistry = base.Services.Validators.GridLineValidator;
		if (string.IsNullOrWhiteSpace(spacing) || val == null)
		{
			AddError(propertyName, Strings.StringInvalidSpacingValueFormat.ToDisplayText());
			return;
		}
		// Every parsed value must pass the validator's IsValidSpacing. The message shows
		// MinSpacing and MaxSpacing in the project's display format.
		if (val.Any((double product) => !issuesRegistry.IsValidSpacing(product)))
		{
			AddError(propertyName, Strings.StringValueShallBeBetweenAAndB.FormatWith(base.Project.Model.Units.Metadata.DimensionStructureFormatter.CreateDisplayValue(issuesRegistry.MinSpacing), base.Project.Model.Units.Metadata.DimensionStructureFormatter.CreateDisplayValue(issuesRegistry.MaxSpacing))
				.FormatWith());
			return;
		}
		RemoveError(propertyName);
	}

	private void OnClose(object parameter)
	{
		base.View.Close();
	}

	private bool CanGenerate(object parameter)
	{
		return true;
	}

	private void OnGenerate(object parameter)
	{
		// Committing pending text input first means spacing typed but not yet pushed to the
		// bindings is validated before HasErrors is read.
		base.View.ValidateControls();
		if (!base.HasErrors)
		{
			List<double> list = new List<double>();
			List<double> list2 = new List<double>();
			try
			{
				if (GenerateVertical)
				{
					IList<double> val = _spacingParser.BuildPositions(VerticalStart, base.Project.Model.Units.Metadata.DimensionStructureFormatter, VerticalSpacing);
					// A limit error is added only when the cap is exceeded and at least one line
					// is actually new. When maxSpacingsCount is zero or less, the message says the
					// model is full instead of giving a count.
					if (ExceedsGridLineLimit(val, isHorizontal: false, out var maxSpacingsCountT, out var maxGridLinesToBeAdded) && maxGridLinesToBeAdded > 0)
					{
						string errorMessage = $"No. of vertical grid spacing should be less than or equal to {maxSpacingsCountT}".ToDisplayText();
						if (maxSpacingsCountT <= 0)
						{
							errorMessage = $"Max. number of grid lines ({_wallLimits.GridLinesPerDirection}) in model exceeded".ToDisplayText();
						}
						AddError("VerticalSpacing", errorMessage);
					}
					// HasErrors also covers errors from the other direction, so a vertical limit
					// error leaves the horizontal list empty as well.
					if (!base.HasErrors)
					{
						list.AddRange(val);
					}
				}
				if (GenerateHorizontal)
				{
					IList<double> val2 = _spacingParser.BuildPositions(HorizontalStart, base.Project.Model.Units.Metadata.DimensionStructureFormatter, HorizontalSpacing);
					if (ExceedsGridLineLimit(val2, isHorizontal: true, out var maxSpacingsCountT2, out var maxGridLinesToBeAdded2) && maxGridLinesToBeAdded2 > 0)
					{
						string errorMessage2 = $"No. of horizontal grid spacing should be less than or equal to {maxSpacingsCountT2}".ToDisplayText();
						if (maxSpacingsCountT2 <= 0)
						{
							errorMessage2 = $"Max. number of grid lines ({_wallLimits.GridLinesPerDirection}) in model exceeded".ToDisplayText();
						}
						AddError("HorizontalSpacing", errorMessage2);
					}
					if (!base.HasErrors)
					{
						list2.AddRange(val2);
					}
				}
				// With nothing to add or any error present, the method returns and the window
				// stays open showing the errors.
				if ((!list.Any() && !list2.Any()) || base.HasErrors)
				{
					return;
				}
			}
			catch (Exception ex)
			{
				base.Services.ErrorsHandler.HandleUnexpectedException(Strings.StringCouldNotParseSpacing.ToDisplayText(), ex, new OperationSourceInfo(Strings.StringGridGenerator));
				return;
			}
			try
			{
				// Removals and additions form one composite undo step. On failure Undo(false)
				// runs, and the finally block always completes the composite action.
				UndoManager.BeginCompositeMementoAction();
				if (RemoveExistingGridLines)
				{
					if (GenerateHorizontal)
					{
						RemoveGridLines(isHorizontal: true);
					}
					if (GenerateVertical)
					{
						RemoveGridLines(isHorizontal: false);
					}
				}
				// Horizontal lines are added before vertical ones, and each direction's ordering
				// is then updated separately.
				AddGridLines(list2, isHorizontal: true);
				AddGridLines(list, isHorizontal: false);
				WallGridHelper.UpdateGridLineOrder(base.Project.Model, true);
				WallGridHelper.UpdateGridLineOrder(base.Project.Model, false);
				base.Services.SnappingCache.UpdateFromModelArgs(base.Services.ProjectContext);
				global::App.Diagrams.EditorContext2 editorContext = base.Services.Viewports.ActiveEditor?.EditorContext;
				// When grid lines were selected, the selection is cleared and the grid selection
				// as it stands afterwards is published on the message bus.
				if (editorContext != null && editorContext.Selection.Grid.Any)
				{
					editorContext.Selection.TryClearSelection();
					base.Services.MessageBus.SelectGridLines(editorContext.Selection.Grid.SelectedObjects.ToList());
				}
				((ViewportRenderer)base.Services.Renderer).RenderView(false, false, true);
				base.View.Close();
			}
			catch (Exception ex2)
			{
				UndoManager.Undo(false);
				base.Services.ErrorsHandler.HandleUnexpectedException(Strings.StringCouldNotParseSpacing.ToDisplayText(), ex2, new OperationSourceInfo(Strings.StringGridGenerator));
			}
			finally
			{
				UndoManager.CompleteCompositeMementoAction();
			}
		}
	}

	/// <summary>
	/// Counts existing lines in this direction, or none when they are to be removed first. A new
	/// position counts only if it lies outside the merging zone of every existing line.
	/// maxSpacingsCount is the cap minus existing lines, minus one more when no existing line
	/// covers the start. Example: with a cap of 20, 5 existing lines and none at the start,
	/// maxSpacingsCount is 14; with 16 new positions, 5 + 16 = 21 exceeds 20, so the method returns
	/// true.
	/// </summary>
	private bool ExceedsGridLineLimit(IList<double> positions, bool isHorizontal, out int maxSpacingsCount, out int gridLinesToBeAdded)
	{
		double mergingZone = base.Services.SettingsManager.MergingZone;
		double location = (isHorizontal ? HorizontalStart : VerticalStart);
		List<GridLineModel> val = (RemoveExistingGridLines ? new List<GridLineModel>() : base.Project.Model.GridLines.Where((GridLineModel gl) => gl.IsHorizontal == isHorizontal).ToList());
		int count = val.Count;
		List<double> list = positions.Where((double newGridLine) => !val.Any((GridLineModel item) => Math.Abs(item.Location - newGridLine) < mergingZone)).ToList();
		gridLinesToBeAdded = list.Count;
		bool flag = val.Any((GridLineModel gl) => Math.Abs(gl.Location - location) <= mergingZone);
		maxSpacingsCount = _wallLimits.GridLinesPerDirection - count - (flag ? 0 : 1);
		return count + gridLinesToBeAdded > _wallLimits.GridLinesPerDirection;
	}

	private void RemoveGridLines(bool isHorizontal)
	{
		// Matching lines are copied to a list first, so the collection is not enumerated while it
		// is being changed.
		List<GridLineModel> list = base.Project.Model.GridLines.Where((GridLineModel item) => item.IsHorizontal == isHorizontal).ToList();
		base.Project.Model.GridLines.Remove(list, null, false);
	}

	private void AddGridLines(IList<double> positions, bool isHorizontal)
	{
		double mergingZone = base.Services.SettingsManager.MergingZone;
		LabelOrderAndType orderAndType = (isHorizontal ? base.Project.Model.ModelInfo.HorizontalLabelOrderAndType : base.Project.Model.ModelInfo.VerticalLabelOrderAndType);
		foreach (double location in positions)
		{
			// The line list is re-read on every pass, so lines added earlier in this loop take
			// part in the merging check and label choice. A position within the merging zone of an
			// existing line is skipped.
			List<GridLineModel> list = base.Project.Model.GridLines.Where((GridLineModel gl) => gl.IsHorizontal == isHorizontal).ToList();
			if (list.Any((GridLineModel gl) => Math.Abs(gl.Location - location) <= mergingZone))
			{
				continue;
			}
			// The next label is chosen from the non-blank labels already used in this direction,
			// following the model's label order and type for that direction.
			string label = AssignmentsHelper.GetNextAvailableLabel(list.Where((GridLineModel item) => !GridHelperCore.IsBlankLabel(item)).Select((GridLineModel item) => item.Label).ToList(), orderAndType);
			GridLineModel gridLineModelX = new GridLineModel(location, 0.0, isHorizontal, label);
			WallModelHelper.AddGridLine(base.Services.ProjectContext.Model, gridLineModelX, true);
		}
		// After all additions, the whole direction is relabelled.
		WallGridHelper.RelabelGridLines(base.Project.Model, isHorizontal);
	}

	private void OnModelChanged(object sender, ModelChangedEventArgs e)
	{
		// Notifications are raised so the bound controls show the reset values. _lastUnit is left
		// unchanged.
		ResetValues(raiseNotifications: true);
	}
}
