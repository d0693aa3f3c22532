/*
 * Backs the Execute scope's side panel: it shows and edits the solver options stored in
 * Project.Model.SolverOptions, drives rebuilding and rendering of the analytical mesh in viewports
 * that are in ExecuteScope2, and runs the pre-solve checks before the analysis starts. Edits from
 * the panel go through RunWithoutUndoWithActionGroup and Services.Editor.RunUndoableAction. The
 * shared _ignoreCommittingEditorChanges flag makes the undo-stack and outdated-state handlers skip
 * reloading while the panel's own edit is running. Changes coming from the model, such as project
 * load or undo, flow back into the backing fields through OnModelChanged and
 * InitializeFromSolverOptions. Mesh statistics arrive as display strings, and the exceeded checks
 * parse them.
 */
using EditorContracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using FluentValidation.Results;
using log4net;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.Products.Wall.Viewports.API;
using ViewportState;
using WallAnalysis.Presentation;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.Products.Wall.Editor.Core;
using App.Diagrams;
using App.WallModelValidation;
using App.WallReports;
using Conversions;
using EditorSupport;
using ExecuteScopeBindings;
using Helpers;
using SchemaAndOptions;
using EditorServices;
using ViewEvents;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;
using WallUnitsModel;
using Telerik.Windows.Controls;
using TELERIK = Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Execute
{
	internal sealed class ExecuteEditorScopePanelViewModel : ScopeBase<IPanelViewHost>, INotifyPropertyChanged, IScopeViewModel<IPanelViewHost>, IViewHost<IPanelViewHost>, IWallAnalysisOptions, IPanelViewModel, IScopeCommandSource
	{
		private double _maxAllowedAspectRatio;
		private string _numberOfElements;
		private string _maxAspectRatio;
		private string _maxElementSize;
		private string _minElementSize;
		private int _numberOfSegmentsInCircle;
		private RunOption _runOption;
		private bool _includeSecondOrderEffects;
		private MaxAllowedOutOfPlaneDeflectionType _maxAllowedOutOfPlaneDeflectionType;
		private double _userDefinedMaxAllowedOutOfPlaneDeflection;
		private bool _showShearProvisions;
		/// <summary>
		/// Backs the tri-state UseSimplifiedEquations: null while the concrete shear check is off,
		/// true for the simplified equation, false for the detailed one.
		/// </summary>
		private bool? _checkConcreteShearStrength;
		private bool _wallIsSolid;
		private bool _wallIsUniform;
		private bool _meshHasNodes;
		private bool _meshHasElements;
		private bool _hasStiffeners;
		private readonly ISolverProcessingWindow _solverProcessingWindow;
		private readonly IReportAvailabilityChecker _reportAvailabilityChecker;
		private readonly ISolverController _solverResults;
		private readonly IReporterRunner _reporterRunner;
		private readonly IWallLimits _wallLimits;
		private readonly ILeftPanelErrorChecker _leftPanelErrorChecker;
		private readonly EditorToolbar _toolbar;
		private readonly DelegateCommand _executeCommand;
		private readonly DisplayOptionsPopupViewModel _displayOptionsPopup;
		private readonly IAnalyticalScopeGuard _undoManagerScopeBundle;
		/// <summary>
		/// True only while RunWithoutUndoWithActionGroup runs an action. The undo-stack and
		/// IsOutdated handlers return early while it is set, so the panel's own writes are not
		/// reloaded as if they came from elsewhere.
		/// </summary>
		private bool _ignoreCommittingEditorChanges;
		private CustomObservableCollection<ComboItem<RunOption>> _allowedRunOptions;
		private CustomObservableCollection<ComboItem<bool>> _allowedIncludeSecondOrderEffects;
		private CustomObservableCollection<ComboItem<MaxAllowedOutOfPlaneDeflectionType>> _allowedMaxOutOfPlaneDeflections;
		private CustomObservableCollection<ComboItem<CheckConcreteShearStrength>> _allowedCheckConcreteShearStrength;
		private CustomObservableCollection<ComboItem<int>> _allowedCircleSegments;

		/// <summary>
		/// Only the display-options factory, the toolbar and the solver processing window are
		/// null-checked here. The other dependencies are stored as given and are dereferenced
		/// later.
		/// </summary>
		public ExecuteEditorScopePanelViewModel(
			Lazy<IPanelViewHost> view,
			IServiceContainer services,
			DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory,
			ISolverProcessingWindow solverProcessingWindow,
			IReportAvailabilityChecker reportAvailabilityChecker,
			ISolverController solverResults,
			EditorToolbar toolbar,
			IReporterRunner reporterRunner,
			IWallLimits wallLimits,
			IAnalyticalScopeGuard undoManagerScopeService,
			ILeftPanelErrorChecker leftPanelErrorChecker)
			: base(view, services)
		{
			if (displayOptionsViewModelFactory == null)
				throw new ArgumentNullException(nameof(displayOptionsViewModelFactory));

			// No can-execute predicate is passed, so the command's enabled state rests on
			// DelegateCommand's default. OnViewReady re-queries it after each validated edit.
			_executeCommand = new DelegateCommand(ProceedToRunning);

			_toolbar = toolbar ?? throw new ArgumentNullException(nameof(toolbar));
			_solverProcessingWindow = solverProcessingWindow ?? throw new ArgumentNullException(nameof(solverProcessingWindow));
			_reportAvailabilityChecker = reportAvailabilityChecker;
			_solverResults = solverResults;
			_reporterRunner = reporterRunner;
			// _wallLimits must be assigned before InitAllowedValues runs, because the
			// circle-segment list is built from _wallLimits.AvailableCircleSegments.
			_wallLimits = wallLimits;
			_undoManagerScopeBundle = undoManagerScopeService;
			_leftPanelErrorChecker = leftPanelErrorChecker;
			_displayOptionsPopup = displayOptionsViewModelFactory.Create(ScopeType.Execute);

			InitAllowedValues();

			// Subscribes to model, viewport-overlay, outdated-state, refresh, undo-stack and
			// project-load events. This is how the panel keeps its fields in step with changes
			// made outside it.
			Project.ModelChanged += OnModelChanged;
			Services.Viewports.ViewportOverlayCommandExecuted +=
				Services_Viewports_ViewportOverlayCommandExecuted;
			Services.AnalyticalModelCalculator.IsOutdatedChanged +=
				AnalyticalModelCalculator_OnIsOutdatedChanged;
			Services.MessageBus.AnalyticalModelRefreshRequested += MessageBus_AnalyticalModelRefreshRequested;
			Services.UndoManager.UndoStackChanged += OnUndoManager_UndoStackChanged;
			Services.MessageBus.ProjectLoaded += MessageBus_ProjectLoaded;
		}

		public EditorToolbar Toolbar => _toolbar;

		public DelegateCommand ExecuteCommand => _executeCommand;

		public DisplayOptionsPopupViewModel DisplayOptionsPopup => _displayOptionsPopup;

		public CustomObservableCollection<ComboItem<RunOption>> AllowedRunOptions
		{
			get => _allowedRunOptions;
			private set => _allowedRunOptions = value;
		}

		public RunOption RunOption
		{
			get => _runOption;
			set
			{
				if (_runOption != value)
				{
					_runOption = value;

					// Blocks IsOutdated tracking for the whole write, so a change of run option
					// alone does not mark the mesh or results as outdated. The flag is turned back
					// on right after the write.
					_solverResults.DisableIsOutdatedCompletely = true;
					// The same pattern is used by each solver-option setter: the field is set
					// first, then the model value is written as one undoable action. Analytical
					// change detection and report availability checks are suppressed while it
					// runs, and the ignore flag is raised around it.
					RunWithoutUndoWithActionGroup(() =>
					{
						using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
						using (_reportAvailabilityChecker.SuppressChecks())
						{
							Services.Editor.RunUndoableAction(() =>
							{
								Project.Model.SolverOptions.RunOption = value;
							});
						}
					});
					_solverResults.DisableIsOutdatedCompletely = false;
					RaisePropertyChanged(nameof(RunOption));
				}
			}
		}

		public CustomObservableCollection<ComboItem<bool>> AllowedIncludeSecondOrderEffects
		{
			get => _allowedIncludeSecondOrderEffects;
			private set => _allowedIncludeSecondOrderEffects = value;
		}

		public bool IncludeSecondOrderEffects
		{
			get => _includeSecondOrderEffects;
			set
			{
				if (_includeSecondOrderEffects != value)
				{
					_includeSecondOrderEffects = value;

					RunWithoutUndoWithActionGroup(() =>
					{
						using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
						using (_reportAvailabilityChecker.SuppressChecks())
						{
							Services.Editor.RunUndoableAction(() =>
							{
								Project.Model.SolverOptions.IncludeSecondOrderEffects = value;
							});
						}
					});
					RaisePropertyChanged(nameof(IncludeSecondOrderEffects));
				}
			}
		}

		public CustomObservableCollection<ComboItem<MaxAllowedOutOfPlaneDeflectionType>> AllowedMaxOutOfPlaneDeflections
		{
			get => _allowedMaxOutOfPlaneDeflections;
			private set => _allowedMaxOutOfPlaneDeflections = value;
		}

		public MaxAllowedOutOfPlaneDeflectionType MaxAllowedOutOfPlaneDeflectionType
		{
			get => _maxAllowedOutOfPlaneDeflectionType;
			set
			{
				if (_maxAllowedOutOfPlaneDeflectionType != value)
				{
					_maxAllowedOutOfPlaneDeflectionType = value;

					RunWithoutUndoWithActionGroup(() =>
					{
						using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
						using (_reportAvailabilityChecker.SuppressChecks())
						{
							Services.Editor.RunUndoableAction(() =>
							{
								Project.Model.SolverOptions.MaxAllowedOutOfPlaneDeflectionType = value;
							});
						}
					});
					// Switching the deflection type re-validates the user-defined value, since
					// whether that value is checked can depend on the selected type.
					SetAndValidateProperty(nameof(UserDefinedMaxAllowedOutOfPlaneDeflection));
					RaisePropertyChanged(nameof(MaxAllowedOutOfPlaneDeflectionType));
				}
			}
		}

		public double UserDefinedMaxAllowedOutOfPlaneDeflection
		{
			get => _userDefinedMaxAllowedOutOfPlaneDeflection;
			set
			{
				// Validation runs against the project through ExecuteScopeValidator, so the new
				// value is put in place first. If it fails, the old value is restored and nothing
				// reaches the model.
				var oldValue = _userDefinedMaxAllowedOutOfPlaneDeflection;
				_userDefinedMaxAllowedOutOfPlaneDeflection = value;

				bool isValid = SetAndValidateProperty(nameof(UserDefinedMaxAllowedOutOfPlaneDeflection));

				// Refreshes the execute command's state whether or not validation passed.
				OnViewReady();

				if (!isValid)
				{
					_userDefinedMaxAllowedOutOfPlaneDeflection = oldValue;
					return;
				}
				// Changes of 0.001 or less are treated as no change. For example, going from 1.0
				// to 1.0005 stores nothing in the model and raises no notification.
				if (Math.Abs(oldValue - value) > 0.001)
				{
					_userDefinedMaxAllowedOutOfPlaneDeflection = value;
					RunWithoutUndoWithActionGroup(() =>
					{
						using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
						using (_reportAvailabilityChecker.SuppressChecks())
						{
							Services.Editor.RunUndoableAction(() =>
							{
								Project.Model.SolverOptions.UserDefinedMaxAllowedOutOfPlaneDeflection = value;
							});
						}
					});
					RaisePropertyChanged(nameof(UserDefinedMaxAllowedOutOfPlaneDeflection));

				}
			}
		}

		/// <summary>
		/// Passes straight through to the model with no undo action and no change notification. The
		/// panel edits this option through IsConcreteShearChecked and UseSimplifiedEquations
		/// instead.
		/// </summary>
		public CheckConcreteShearStrength CheckConcreteShearStrength
		{
			get => Project.Model.SolverOptions.CheckConcreteShearStrength;
			set => Project.Model.SolverOptions.CheckConcreteShearStrength = value;
		}

		public bool DesignCodeIsAci
		{
			get => DesignCodeExtensions.IsAciDesignCodeAlt(Project.Model.ModelInfo.DesignCode);
		}

		public CustomObservableCollection<ComboItem<CheckConcreteShearStrength>> AllowedCheckConcreteShearStrength
		{
			get => _allowedCheckConcreteShearStrength;
			private set => _allowedCheckConcreteShearStrength = value;
		}

		/// <summary>
		/// Has no backing field: the model itself holds the value. The new value is written before
		/// validation so the validator sees it, and it is put back if validation fails.
		/// </summary>
		public double MaximumMeshSize
		{
			get => Project.Model.SolverOptions.MaximumMeshSize;
			set
			{
				var oldValue = MaximumMeshSize;
				Project.Model.SolverOptions.MaximumMeshSize = value;

				bool isValid = SetAndValidateProperty(nameof(MaximumMeshSize));

				OnViewReady();

				if (!isValid)
				{
					Project.Model.SolverOptions.MaximumMeshSize = oldValue;
					return;
				}

				if (Math.Abs(oldValue - value) > 0.001)
				{
					// Restores the old value before the undoable action, so the action records the
					// change from old to new rather than a no-op. The mesh is then rebuilt inside
					// the same action.
					Project.Model.SolverOptions.MaximumMeshSize = oldValue;
					using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
					{
						Services.Editor.RunUndoableAction(
							() =>
								{
									Project.Model.SolverOptions.MaximumMeshSize = value;
									// force and addToUndo are both true, so the solver
									// controller's StartSolver is called before the mesh rebuild.
									UpdateAndRenderViewport(true, true);
								});
					}

					RaisePropertyChanged(nameof(MaximumMeshSize));
				}
			}
		}

		public double MaxAllowedAspectRatio
		{
			get => _maxAllowedAspectRatio;
			set
			{
				if (_maxAllowedAspectRatio != value)
				{
					// Unlike the other validated setters, this one keeps the new field value even
					// when validation fails; it only returns before writing to the model.
					_maxAllowedAspectRatio = value;

					bool isValid = SetAndValidateProperty(nameof(MaxAllowedAspectRatio));
					OnViewReady();

					if (!isValid)
						return;

					RunWithoutUndoWithActionGroup(() =>
					{
						using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
						using (_reportAvailabilityChecker.SuppressChecks())
						{
							Services.Editor.RunUndoableAction(() =>
								{
									Project.Model.SolverOptions.MaxAllowedAspectRatio = value;
									// Only editor viewports that currently show the mesh are
									// re-rendered, because the aspect ratio limit affects how mesh
									// elements are drawn there.
									Services.Viewports.Viewports.ForEach(viewport =>
										{
											if (viewport is IModelEditorViewport editorViewport && editorViewport.EditorContext.RenderOptions.ShowMesh)
											{
												editorViewport.Renderer.RenderView(true, false, true);
											}
										});
								});
						}
					});
					RaisePropertyChanged(nameof(MaxAllowedAspectRatio));
					// IsAspectRatioExceeded compares against this limit, so it must be re-read
					// too.
					RaisePropertyChanged(nameof(IsAspectRatioExceeded));
				}
			}
		}

		/// <summary>
		/// Display text for the mesh element count. It may be "---", a plain integer, or "&gt;"
		/// followed by the limit, and IsNumberOfElementsExceeded reads all three forms.
		/// </summary>
		public string NumberOfElements
		{
			get => _numberOfElements;
			set
			{
				if (_numberOfElements != value)
				{
					_numberOfElements = value;
					// IsNumberOfElementsExceeded is derived from this string, so its notification
					// goes out alongside.
					RaisePropertyChanged(nameof(IsNumberOfElementsExceeded));
					RaisePropertyChanged(nameof(NumberOfElements));
				}
			}
		}

		public string MinElementSize
		{
			get => _minElementSize;
			set
			{
				if (_minElementSize != value)
				{
					_minElementSize = value;
					RaisePropertyChanged(nameof(MinElementSize));
				}
			}
		}

		public string MaxElementSize
		{
			get => _maxElementSize;
			set
			{
				if (_maxElementSize != value)
				{
					_maxElementSize = value;
					RaisePropertyChanged(nameof(MaxElementSize));
				}
			}
		}

		public string MaxAspectRatio
		{
			get => _maxAspectRatio;
			set
			{
				if (_maxAspectRatio != value)
				{
					_maxAspectRatio = value;
					RaisePropertyChanged(nameof(MaxAspectRatio));
					RaisePropertyChanged(nameof(IsAspectRatioExceeded));
				}
			}
		}

		public int NumberOfSegmentsInCircle
		{
			get => _numberOfSegmentsInCircle;
			set
			{
				if (_numberOfSegmentsInCircle != value)
				{
					_numberOfSegmentsInCircle = value;
					bool isValid = SetAndValidateProperty(nameof(NumberOfSegmentsInCircle));

					if (!isValid)
						return;

					// Besides storing the count, this regenerates every circle shape's polygon and
					// rebuilds the mesh.
					RunNumberOfSegmentsInCircleChange(value);
					RaisePropertyChanged(nameof(NumberOfSegmentsInCircle));
				}
			}
		}

		public bool IsAspectRatioExceeded
		{
			get
			{
				// A failed parse leaves maxAr at 0, so the "---" placeholder never counts as
				// exceeded. For example, "12.5" against an allowed 10 gives true. Parsing uses the
				// current culture.
				double.TryParse(MaxAspectRatio, out double maxAr);
				return maxAr > MaxAllowedAspectRatio;
			}
		}

		public bool IsNumberOfElementsExceeded
		{
			get
			{
				// The ">N" form means the count went past the limit. With a limit of 5000, both
				// ">5000" and "5001" give true, while "---" parses to 0 and gives false.
				if (string.Equals(NumberOfElements, $">{_wallLimits.MaxSupportedNumberOfElements}"))
				{
					return true;
				}
				else
				{
					// Unlike the aspect ratio check, this parse uses the invariant culture.
					int.TryParse(NumberOfElements, NumberStyles.Integer, CultureInfo.InvariantCulture, out int actualNum);
					return actualNum > _wallLimits.MaxSupportedNumberOfElements;
				}
			}
		}

		public CustomObservableCollection<ComboItem<int>> AllowedCircleSegments
		{
			get => _allowedCircleSegments;
			private set => _allowedCircleSegments = value;
		}

		/// <summary>
		/// The three label toggles read and write the render options of the active viewport,
		/// re-render it, and refresh the command state through ViewportRender.
		/// </summary>
		public bool ShowWallElementNumbers
		{
			get => ViewportRenderOptions.ShowMeshElementIdLabel;
			set
			{
				if (ViewportRenderOptions.ShowMeshElementIdLabel != value)
				{
					ViewportRenderOptions.ShowMeshElementIdLabel = value;
					ViewportRender();
					RaisePropertyChanged(nameof(ShowWallElementNumbers));
				}
			}
		}

		public bool ShowNodeNumbers
		{
			get => ViewportRenderOptions.ShowMeshJointIdLabel;
			set
			{
				if (ViewportRenderOptions.ShowMeshJointIdLabel != value)
				{
					ViewportRenderOptions.ShowMeshJointIdLabel = value;
					ViewportRender();
					RaisePropertyChanged(nameof(ShowNodeNumbers));
				}
			}
		}

		public bool ShowStiffenerElementNumbers
		{
			get => ViewportRenderOptions.ShowMeshStiffenerElementIdLabel;
			set
			{
				if (ViewportRenderOptions.ShowMeshStiffenerElementIdLabel != value)
				{
					ViewportRenderOptions.ShowMeshStiffenerElementIdLabel = value;
					ViewportRender();
					RaisePropertyChanged(nameof(ShowStiffenerElementNumbers));
				}
			}
		}

		/// <summary>
		/// Assumes the active viewport is an IModelEditorViewport; any other type makes the cast
		/// throw.
		/// </summary>
		private WallRenderOptions ViewportRenderOptions
			=> ((IModelEditorViewport)Services.Viewports.ActiveViewport).EditorContext.RenderOptions;

		public bool IsConcreteShearChecked
		{
			get => _showShearProvisions;
			set
			{
				if (_showShearProvisions != value)
				{
					_showShearProvisions = value;
					// The model write runs with the ignore flag raised. RunOption is notified
					// afterwards because checking the box also forces AnalysisAndDesign.
					RunWithoutUndoWithActionGroup(CheckConcreteShearStrengthChanged);

					RaisePropertyChanged(nameof(IsConcreteShearChecked));
					RaisePropertyChanged(nameof(RunOption));
				}
			}
		}

		public bool? UseSimplifiedEquations
		{
			get => _checkConcreteShearStrength;
			set
			{
				if (_checkConcreteShearStrength != value)
				{
					_checkConcreteShearStrength = value;
					RunWithoutUndoWithActionGroup(CheckConcreteShearStrengthForSimplifiedChanged);

					RaisePropertyChanged(nameof(UseSimplifiedEquations));
				}
			}
		}

		public bool WallIsSolid
		{
			get => _wallIsSolid;
			// The remaining flags use SetProperty from the base class. They are set from the model
			// in InitializeFromSolverOptions and RunRenderOptionsParametersFlags.
			set => SetProperty(ref _wallIsSolid, value);
		}

		public bool WallIsUniform
		{
			get => _wallIsUniform;
			set => SetProperty(ref _wallIsUniform, value);
		}

		public bool MeshHasNodes
		{
			get => _meshHasNodes;
			set => SetProperty(ref _meshHasNodes, value);
		}

		public bool MeshHasElements
		{
			get => _meshHasElements;
			set => SetProperty(ref _meshHasElements, value);
		}

		public bool MeshHasStiffenerElements
		{
			get => _hasStiffeners;
			set => SetProperty(ref _hasStiffeners, value);
		}

		/// <summary>
		/// Puts "---" in all four statistic strings. Both exceeded checks read that as not
		/// exceeded.
		/// </summary>
		public void ResetResultsPlaceholders()
		{
			NumberOfElements = "---";
			MinElementSize = "---";
			MaxAspectRatio = "---";
			MaxElementSize = "---";
		}

		public override void OnActivated()
		{
			base.OnActivated();

			// Re-reads the label toggles and the mesh-content flags before the viewport work
			// below.
			RunRenderOptionsParametersFlags();

			if (Services.Viewports.ActiveViewport is IModelEditorViewport viewport)
			{
				// The Execute scope always turns the mesh on in the active editor viewport.
				viewport.EditorContext.RenderOptions.ShowMesh = true;

				var analyticalModel = Services.AnalyticalModelCalculator.AnalyticalModel;

				// The mesh is rebuilt when there is no analytical model, it has no joints, it is
				// marked outdated, or the viewport is already showing the overlay. When the
				// element count is over the limit, the overlay message is refreshed instead of
				// rebuilding.
				if (analyticalModel == null || !analyticalModel.Joints.Any() || Services.AnalyticalModelCalculator.IsOutdated || viewport.Host.DisplayMode == ViewportDisplayMode.Overlay)
				{
					if (!IsNumberOfElementsExceeded)
						UpdateAndRenderViewport();
					else
						OnMeshElementAmountExceeded();
				}

				// A viewport rendered before gets a fresh render, since ShowMesh may have just
				// changed.
				if (viewport.EditorContext.ViewportOptions.AlreadyRendered)
				{
					viewport.Renderer.RenderView(true, false, true);
				}

				DisplayOptionApplier.ApplyScopeOptions(ViewportRenderOptions, Services.Renderer, ScopeType.Execute, true);
			}

			Toolbar.OnActivated();

			if (Toolbar.ActiveTool == null)
			{
				// With no active tool, the context menu for the toolbar's pointing tool is shown.
				Services.MessageBus.ShowContextMenu(Toolbar.PointingWrapper.Tool);
			}
			Services.Viewports.ActiveEditor?.Editor.InvalidateViewControls(true);
		}

		public override void OnDeactivated()
		{
			base.OnDeactivated();
			Toolbar.OnDeactivated();
			// Ends any edit left open in the panel's view when the scope is left.
			Services.MouseAndKeyboard.CommitOrCancelEdition(View, true);
		}

		protected override void OnViewReady()
		{
			base.OnViewReady();

			// Setters call this after validation so the Execute button re-queries whether it can
			// run.
			ExecuteCommand.InvalidateCanExecute();
		}

		internal void InitializeFromSolverOptions()
		{
			// First throws if the combo list lacks the CalculatedPermissable entry;
			// InitAllowedValues always adds it. The entry's label then switches between the two
			// strings by design code.
			ComboItem<MaxAllowedOutOfPlaneDeflectionType> calcPermissable = AllowedMaxOutOfPlaneDeflections.First(_ => _.Value == MaxAllowedOutOfPlaneDeflectionType.CalculatedPermissable);
			calcPermissable.DisplayValue = DesignCodeExtensions.IsAciDesignCodeAlt(Project.Model.ModelInfo.DesignCode) ? Strings.StringH150 : Strings.StringH100;

			var options = Project.Model.SolverOptions;
			WallIsUniform = Project.Model.HasUniformSolidPlate();

			// Maps the stored enum onto the two UI flags: Disabled gives unchecked and null,
			// SimplifiedEquation gives checked and true, DetailedEquation gives checked and false.
			// The fields are written directly so the setters do not write back into the model.
			_showShearProvisions = options.CheckConcreteShearStrength != CheckConcreteShearStrength.Disabled;
			RaisePropertyChanged(nameof(IsConcreteShearChecked));

			_checkConcreteShearStrength = IsConcreteShearChecked ? (options.CheckConcreteShearStrength == CheckConcreteShearStrength.SimplifiedEquation) : (bool?)null;
			RaisePropertyChanged(nameof(UseSimplifiedEquations));
		}

		private void MessageBus_ProjectLoaded(object sender, ViewEvents.ModelChangedEventArgs e)
		{
			ResetResultsPlaceholders();
			InitializeFromSolverOptions();
		}

		/// <summary>
		/// Runs for undo stack changes made outside the panel, such as undo and redo, and reloads
		/// the shear flags and clears statistics. Changes made by the panel itself are skipped
		/// through the ignore flag, and changes made while analytical change detection is disabled
		/// are skipped too.
		/// </summary>
		private void OnUndoManager_UndoStackChanged(
			object sender,
			ActionsStackChangedEventArgs e)
		{
			if (_ignoreCommittingEditorChanges)
				return;

			if (_undoManagerScopeBundle.IsAnalyticalChangesDetectionDisabled)
				return;

			ResetResultsPlaceholders();
			InitializeFromSolverOptions();
		}

		private void MessageBus_AnalyticalModelRefreshRequested(
			object sender,
			EventArgs e)
		{
			// A refresh request always forces a rebuild and takes the StartSolver path.
			UpdateAndRenderViewport(true, true);
		}

		private void AnalyticalModelCalculator_OnIsOutdatedChanged(
			object sender,
			SelectedItemChangedEventArgs<bool> e)
		{
			// Ignored while the panel's own edit is running.
			if (_ignoreCommittingEditorChanges)
				return;

			// Updates the overlay first. If the model still has elements, nothing else is done;
			// otherwise every viewport in ExecuteScope2 is re-rendered so an empty mesh is not
			// left on screen.
			OnMeshElementAmountExceeded();

			AnalyticalModel analyticalModel = Services.AnalyticalModelCalculator.AnalyticalModel;
			if (analyticalModel != null && analyticalModel.NumberOfElements > 0)
				return;

			foreach (var viewport in Services.Viewports.Viewports)
			{
				if (viewport.ScopeSettings.ActiveScope?.GetType() == typeof(ExecuteScope2))
				{
					if (viewport is IModelEditorViewport editorViewport)
					{
						editorViewport.Renderer.RenderView(true, false, true);
					}
				}
			}
		}

		private void Services_Viewports_ViewportOverlayCommandExecuted(
			object sender,
			ViewportOverlayCommandEventArgs e)
		{
			if (e.EditorViewport?.ScopeSettings.ActiveScope?.GetType() == typeof(ExecuteScope2))
			{
				// Deferred onto the application thread's queue, so the rebuild starts after the
				// overlay command's handler has returned.
				LayoutHelper.BeginInvokeOnApplicationThread(() => { UpdateAndRenderViewport(true, true); });
			}
		}

		/// <summary>
		/// Copies the new model's solver options into the backing fields rather than through the
		/// setters. The setters would write each value back into the model as a new undoable
		/// action. Nothing happens when the new model or its solver options is null.
		/// </summary>
		private void OnModelChanged(object sender, EditorSupport.ModelChangedEventArgs e)
		{
			SolverOptions2 newSolverOptions = e.NewModel?.SolverOptions;

			if (newSolverOptions == null)
				return;

			ClearErrorsIfAny();

			_runOption = newSolverOptions.RunOption;
			RaisePropertyChanged(nameof(RunOption));

			_includeSecondOrderEffects = newSolverOptions.IncludeSecondOrderEffects;
			RaisePropertyChanged(nameof(IncludeSecondOrderEffects));

			_maxAllowedOutOfPlaneDeflectionType = newSolverOptions.MaxAllowedOutOfPlaneDeflectionType;
			RaisePropertyChanged(nameof(MaxAllowedOutOfPlaneDeflectionType));

			// Mesh size has no backing field, so it is only re-validated against the new project
			// before its notification. The result is discarded.
			_ = SetAndValidateProperty(nameof(MaximumMeshSize));
			RaisePropertyChanged(nameof(DesignCodeIsAci));
			RaisePropertyChanged(nameof(MaximumMeshSize));

			_numberOfSegmentsInCircle = e.NewModel.SolverOptions.NumberOfSegmentsInCircle;
			RaisePropertyChanged(nameof(NumberOfSegmentsInCircle));

			_maxAllowedAspectRatio = newSolverOptions.MaxAllowedAspectRatio;
			RaisePropertyChanged(nameof(MaxAllowedAspectRatio));

			_userDefinedMaxAllowedOutOfPlaneDeflection = newSolverOptions.UserDefinedMaxAllowedOutOfPlaneDeflection;
			RaisePropertyChanged(nameof(UserDefinedMaxAllowedOutOfPlaneDeflection));

			InitializeFromSolverOptions();
			OnMeshElementAmountExceeded();
			RunRenderOptionsParametersFlags();
		}

		private void RunRenderOptionsParametersFlags()
		{
			RaisePropertyChanged(nameof(DesignCodeIsAci));
			RaisePropertyChanged(nameof(ShowWallElementNumbers));
			RaisePropertyChanged(nameof(ShowNodeNumbers));
			RaisePropertyChanged(nameof(ShowStiffenerElementNumbers));
			// Any shape counts as having mesh elements. Stiffener elements need a linear object
			// with a non-blank stiffener label, and nodes exist if either does.
			MeshHasElements = Project.Model.Shapes.Any();
			MeshHasStiffenerElements = Project.Model.LinearObjects.Any(x => !String.IsNullOrWhiteSpace(x.LinearObjectAssignments.StiffenerLabel));
			MeshHasNodes = MeshHasElements || MeshHasStiffenerElements;
		}

		private void InitAllowedValues()
		{
			AllowedCircleSegments = CreateAvailableCircleSegmentsList();

			#region ComboBoxes

			AllowedRunOptions = new CustomObservableCollection<ComboItem<RunOption>>
				{
					new ComboItem<RunOption>(RunOption.AnalysisAndDesign, Strings.StringAnalysisAndDesign_CAMEL),
					new ComboItem<RunOption>(RunOption.Design, Strings.StringDesign)
				};

			AllowedIncludeSecondOrderEffects = new CustomObservableCollection<ComboItem<bool>>
				{
					new ComboItem<bool>(true, Strings.StringYes),
					new ComboItem<bool>(false, Strings.StringNo)
				};

			// The CalculatedPermissable label given here is replaced by design code in
			// InitializeFromSolverOptions.
			AllowedMaxOutOfPlaneDeflections = new CustomObservableCollection<ComboItem<MaxAllowedOutOfPlaneDeflectionType>>
				{
					new ComboItem<MaxAllowedOutOfPlaneDeflectionType>(MaxAllowedOutOfPlaneDeflectionType.Disabled, Strings.StringDisable),
					new ComboItem<MaxAllowedOutOfPlaneDeflectionType>(MaxAllowedOutOfPlaneDeflectionType.CalculatedPermissable, Strings.StringH150),
					new ComboItem<MaxAllowedOutOfPlaneDeflectionType>(MaxAllowedOutOfPlaneDeflectionType.UserDefined, Strings.StringUserDefined_CAMEL)
				};

			AllowedCheckConcreteShearStrength = new CustomObservableCollection<ComboItem<CheckConcreteShearStrength>>
				{
					new ComboItem<CheckConcreteShearStrength>(CheckConcreteShearStrength.Disabled, Strings.StringDisable),
					new ComboItem<CheckConcreteShearStrength>(CheckConcreteShearStrength.SimplifiedEquation, Strings.StringSimplifiedEquation_CAMEL),
					new ComboItem<CheckConcreteShearStrength>(CheckConcreteShearStrength.DetailedEquation, Strings.StringDetailedEquation_CAMEL)
				};

			#endregion
		}

		/// <summary>
		/// Sets the ignore flag for the length of the action, and the finally block clears it even
		/// if the action throws.
		/// </summary>
		private void RunWithoutUndoWithActionGroup(Action action)
		{
			try
			{
				_ignoreCommittingEditorChanges = true;
				action();
			}
			finally
			{
				_ignoreCommittingEditorChanges = false;
			}
		}

		private void RunNumberOfSegmentsInCircleChange(int value)
		{
			RunWithoutUndoWithActionGroup(() =>
			{
				using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
				using (_reportAvailabilityChecker.SuppressChecks())
				{
					Services.Editor.RunUndoableAction(() =>
					{
						Project.Model.SolverOptions.NumberOfSegmentsInCircle = value;

						List<ShapeModel> shapes = this.Project.Model.Shapes;
						foreach (var shape in shapes)
						{
							// Only circle shapes with a center and a positive radius are rebuilt,
							// as a regular polygon from that center, the radius and the new
							// segment count. Other shapes keep their polygon.
							if (shape.PolygonType == PolygonType.Circle)
							{
								if (shape.CircleCenter != null && shape.CircleRadius > 0)
								{
									// The circle is placed at Z = 0 and keeps the shape's X and Y.
									Point3D centerPoint = new Point3D(shape.CircleCenter.Value.X, shape.CircleCenter.Value.Y, 0);
									List<Point3D> circlePoints =
									GeometryHelper.CreateRegularPolygon3D(
									centerPoint, shape.CircleRadius.Value, Project.Model.SolverOptions.NumberOfSegmentsInCircle, 0d, true);

									shape.Polygon = new PolygonData(circlePoints);
								}
							}
						}

						// The mesh is rebuilt inside the same undoable action, after all polygons
						// are replaced.
						UpdateAndRenderViewport(true, true);
					});
				}
			});
		}

		private void OnMeshElementAmountExceeded()
		{
			// Picks one of two messages: the limit-exceeded text with the limit filled in, or the
			// plain "mesh is outdated" text.
			string message = IsNumberOfElementsExceeded
				? $"{Strings.StringMaximumAllowedMeshElements0Exceeded.FormatWith(_wallLimits.MaxSupportedNumberOfElements)}{Environment.NewLine}{Strings.StringPleaseModifyTheModel}"
				: $"{Strings.StringTheModelHasChangedTheMeshIsOutdated}";

			foreach (var viewport in Services.Viewports.Viewports.OfType<IModelEditorViewport>())
			{
				if (viewport.ScopeSettings.ActiveScope?.GetType() == typeof(ExecuteScope2))
				{
					// Only viewports in ExecuteScope2 are touched. The overlay is shown only while
					// the calculator is outdated, and its Refresh button is hidden when the
					// element count is over the limit, since a refresh would not help then.
					viewport.Host.DisplayMode = Services.AnalyticalModelCalculator.IsOutdated ? ViewportDisplayMode.Overlay : ViewportDisplayMode.Regular;
					viewport.Host.Overlay.ButtonText = Strings.StringRefresh;
					viewport.Host.Overlay.ButtonVisibility = IsNumberOfElementsExceeded ? Visibility.Collapsed : Visibility.Visible;
					viewport.Host.Overlay.Message = message;
					viewport.Host.RefreshOverlay();
				}
			}
		}

		private void ViewportRender()
		{
			// Refreshes viewport.
			((IModelEditorViewport)Services.Viewports.ActiveViewport).Renderer.RenderView();
			OnViewReady();
		}

		/// <summary>
		/// Prefers the active editor if it is in ExecuteScope2, otherwise the first viewport in
		/// that scope. Nothing happens if none is found, it is marked for closing, or its editor is
		/// busy. Otherwise the UI is blocked and the mesh is built as a work unit that calls
		/// OnMeshElementAmountExceeded when done.
		/// </summary>
		private void UpdateAndRenderViewport(bool force = true, bool addToUndo = false)
		{
			try
			{
				var editorView = Services.Viewports.ActiveEditor;
				if (addToUndo)
				{
					_solverResults.StartSolver();
				}

				var editor = Services.Viewports.ActiveEditor?.Editor;

				if (editorView?.ScopeSettings.ActiveScope?.GetType() != typeof(ExecuteScope2))
				{
					// A viewport that is not an IModelEditorViewport comes back as null here and
					// is skipped below.
					editorView = Services.Viewports.Viewports.FirstOrDefault(x => x.ScopeSettings?.ActiveScope?.GetType() == typeof(ExecuteScope2)) as IModelEditorViewport;
					editor = editorView?.Editor;
				}

				if (editor != null && !editorView.MarkedForClosing)
				{
					if (editor.IsBusy)
					{
						return;
					}

					editorView.Host.DisplayMode = ViewportDisplayMode.Regular;
					Services.GuiController.BlockEntireUI = true;

					editor.StartWork(new AnalyticalModelWorkUnit(this, force, editor, OnMeshElementAmountExceeded));
				}
			}
			catch (Exception e)
			{
				// Any exception from the rebuild is reported through the errors handler under the
				// Execute operation rather than passed on.
				Services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.Strip(), e,
					new OperationSourceInfo(Strings.StringExecute));
			}
		}

		/// <summary>
		/// The last gate before solving: the built analytical model is validated against the
		/// storage model. Failures are listed one per line with "- " in an error dialog. On success
		/// the reporter application starts before the analysis.
		/// </summary>
		private void BeginSolutionProcessWindow(WallStorageModel wallStorageModel, AnalyticalModel analyticalModel)
		{
			AnalyticalModelValidator analyticalModelValidator = new AnalyticalModelValidator(wallStorageModel);
			var analyticalModelValidatorResult = analyticalModelValidator.Validate(analyticalModel);
			if (!analyticalModelValidatorResult.IsValid)
			{
				string formattedMessage = DialogService.PrepareMessage(Strings.StringCannotSolveTheModel.Strip(), String.Join(Environment.NewLine, analyticalModelValidatorResult.Errors.Select(it => "- " + it.ErrorMessage)));
				Services.DialogService.Show(DialogService.ActiveWindow, formattedMessage, MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			_reporterRunner.StartReporterApplication();
			_solverProcessingWindow.StartAnalysis();
		}

		/// <summary>
		/// Runs checks in order, and each failure shows a dialog and stops: left-panel errors,
		/// domain rules, the pre-solve storage check, then an OK/Cancel prompt if the aspect ratio
		/// is over the limit. Only then does solving start.
		/// </summary>
		private void ProceedToRunning(object _ = null)
		{
			try
			{
				var localizedModelLimitErrors = _leftPanelErrorChecker.HasScopeErrors(true, true, true, true, true, true, true, true, true);

				if (localizedModelLimitErrors)
				{
					string formattedMessage = DialogService.PrepareMessage(
						Strings.StringCannotSolveTheModel, Strings.StringPleaseFixTheErrorsInTheLeftPanel.Strip());
					DialogService.Error(DialogService.ActiveWindow, formattedMessage);
					return;
				}

				// The current model is converted once, and both validators and the solution window
				// use this same storage model.
				WallStorageModel currentWallStorageModel = Services.StorageModelConverter.ToStorageModel(Project.Model);
				DomainModelRulesValidator wallStorageModelDomainModelRulesValidator = new DomainModelRulesValidator(WallStorageExtensions.ToReportModel(currentWallStorageModel), WallLimits.Instance);
				ValidationResult wallStorageModelValidationResult = wallStorageModelDomainModelRulesValidator.Validate(currentWallStorageModel);

				if (!wallStorageModelValidationResult.IsValid)
				{
					string formattedMessage = $"{Strings.StringCannotSolveTheModel.Strip().CapitalizeFirstLetter()}{String.Join(Environment.NewLine, wallStorageModelValidationResult.Errors.Select(it => "- " + it.ErrorMessage))}";
					DialogService.Error(DialogService.ActiveWindow, formattedMessage);
					return;
				}

				var internalSolverOptions = WallStorageExtensions.ToReportModel(currentWallStorageModel);
				// Marks the report-model options as a pre-solve check before the storage validator
				// is built from them.
				internalSolverOptions.IsPreSolveCheck = true;
				WallStorageModelValidator validator = new WallStorageModelValidator(internalSolverOptions);

				wallStorageModelValidationResult = validator.Validate(currentWallStorageModel);
				if (!wallStorageModelValidationResult.IsValid)
				{
					string validationErrorsDescription = ValidationErrorsFormatter.FormatFailures(
						wallStorageModelValidationResult.Errors, WallStorageExtensions.ToReportModel(currentWallStorageModel), "- ");
					string formattedMessage = $"{Strings.StringCannotSolveTheModel.Strip().CapitalizeFirstLetter()}{validationErrorsDescription}";
					DialogService.Error(DialogService.ActiveWindow, formattedMessage);
					return;
				}

				bool shouldProceed = HandleAspectRatioExceeded();

				if (!shouldProceed)
					return;

				var analyticalModel = Services.AnalyticalModelCalculator.AnalyticalModel;

				// Without an analytical model, one is built first and the solution window is
				// started from the work unit's callback. Otherwise the existing model is used at
				// once. If there is no active editor, nothing happens.
				if (analyticalModel == null)
				{
					var viewport = Services.Viewports.ActiveEditor;
					var editor = viewport?.Editor;
					if (editor == null)
						return;

					viewport.Host.DisplayMode = ViewportDisplayMode.Regular;
					Services.GuiController.BlockEntireUI = true;

					editor.StartWork(new AnalyticalModelWorkUnit(this, true, editor, OnMeshElementAmountExceeded, (aModel) => BeginSolutionProcessWindow(currentWallStorageModel, aModel)));
				}
				else
				{
					BeginSolutionProcessWindow(currentWallStorageModel, analyticalModel);
				}
			}
			catch (Exception e)
			{
				Services.ErrorsHandler.HandleUnexpectedException(
					Strings.StringAnUnknownErrorOccrued.Strip(), e, new OperationSourceInfo(Strings.StringExecute));
			}
		}

		/// <summary>
		/// Builds a fresh ExecuteScopeValidator over the current project on each call and returns
		/// the base class's result for the named property. When no name is passed, it defaults to
		/// the calling member's name.
		/// </summary>
		private bool SetAndValidateProperty([CallerMemberName] string propertyName = null)
		{
			return ValidateProperty((MeldaZa.Products.Wall.Model.Validation.Core.IValidatable)new ExecuteScopeValidator(Project), propertyName);
		}

		private bool HandleAspectRatioExceeded()
		{
			if (!IsAspectRatioExceeded)
			{
				return true;
			}

			// Proceeds only if the user picks OK; Cancel or closing the dialog stops the run.
			var dialogResult = Services.DialogService.Show(DialogService.ActiveWindow, Strings.StringMaxAspectRatioExceededAllowedValueProceed, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
			return dialogResult == MessageBoxResult.OK;
		}

		private CustomObservableCollection<ComboItem<int>> CreateAvailableCircleSegmentsList()
		{
			// The labels are the segment counts written as plain numbers, in the order the limits
			// give them.
			var availableSegmentSource = _wallLimits.AvailableCircleSegments.Select(x => new ComboItem<int>(x, x.ToString()));

			return new CustomObservableCollection<ComboItem<int>>(availableSegmentSource);
		}

		private void CheckConcreteShearStrengthChanged()
		{
			using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
			using (_reportAvailabilityChecker.SuppressChecks())
			{
				Services.Editor.RunUndoableAction(() =>
				{
					// Turning the check on always picks the simplified equation and forces the run
					// option to AnalysisAndDesign, and the RunOption field is updated to match.
					// Turning it off sets Disabled and clears the tri-state to null.
					if (IsConcreteShearChecked)
					{
						Project.Model.SolverOptions.CheckConcreteShearStrength =
							CheckConcreteShearStrength.SimplifiedEquation;

						Project.Model.SolverOptions.RunOption =
							RunOption.AnalysisAndDesign;
						_runOption = RunOption.AnalysisAndDesign;

						_checkConcreteShearStrength = true;
						RaisePropertyChanged(nameof(UseSimplifiedEquations));
					}
					else
					{
						Project.Model.SolverOptions.CheckConcreteShearStrength =
							CheckConcreteShearStrength.Disabled;

						_checkConcreteShearStrength = null;
						RaisePropertyChanged(nameof(UseSimplifiedEquations));
					}
				});
			}
		}

		private void CheckConcreteShearStrengthForSimplifiedChanged()
		{
			using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
			using (_reportAvailabilityChecker.SuppressChecks())
			{
				Services.Editor.RunUndoableAction(() =>
				{
					// null maps to Disabled, true to SimplifiedEquation and false to
					// DetailedEquation.
					if (!UseSimplifiedEquations.HasValue)
					{
						Project.Model.SolverOptions.CheckConcreteShearStrength =
						CheckConcreteShearStrength.Disabled;

						return;
					}
					Project.Model.SolverOptions.CheckConcreteShearStrength = UseSimplifiedEquations.Value ?
						CheckConcreteShearStrength.SimplifiedEquation : CheckConcreteShearStrength.DetailedEquation;
				});
			}
		}
	}
}
