/*
 * View model of the results diagrams panel. It owns the item tree, the selected item and the last
 * drawn category, and it mirrors the selection into the active viewport's editor context. Display
 * toggles write straight into the active viewport's render options and trigger a redraw. Solver
 * state changes, solver completion and model edits either reset the selection or redraw.
 * ReSelectItem is the single drawing path: it renders only when the solver state is Solved. It
 * also uses _lastDrawnCategory to decide whether a second render pass is needed around concrete
 * shear diagrams.
 */
namespace MeldaZa.Products.Wall.Editor.Results.Diagrams
{
	using CoreAssets.Wall.Core.Rendering.Core;
	using CustomEntities;
	using DiagramKinds;
	using EditorSupport;
	using global::App.Diagrams;
	using global::Wall.Editor.DisplayOptions;
	using EditorServices;
	using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
	using MeldaZa.CoreAssets.GUI.Framework.Tools;
	using MeldaZa.CoreAssets.Localizer;
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Media;
	using Telerik.Windows.Data;
	using ViewModels.DisplayOptions;
	using Viewports;
	using Viewports.API;

	internal sealed class DiagramsPanelViewModel : ScopeBase<IDiagramsPanelView>, IDiagramsPanel
	{
		public DiagramsPanelViewModel(
			Lazy<IDiagramsPanelView> view,
			IServiceContainer services,
			ISolverController solverResults,
			DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory)
			: base(view, services)
		{
			_solverResults = solverResults;
			_displayOptionsPopup = displayOptionsViewModelFactory.Create(ScopeType.Diagrams);

			// Solver state changes, solver completion and model edits each feed a handler below.
			_solverResults.StateChanged += HandleStateChange;
			this.Services.MessageBus.SolverProcessingCompleted += this.HandleSolverProcessingCompleted;
			this.Services.ProjectContext.ModelChanged += this.HandleModelChanged;
		}

		#region Bindings

		public DisplayOptionsPopupViewModel DisplayOptionsPopup
		{
			get { return _displayOptionsPopup; }
		}

		public DiagramsItemsContainer ItemsContainer { get { return _itemsContainer; } }

		public DiagramTreeItem SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				if (_selectedItem != value)
				{
					// A header is rejected, leaving the selection unchanged, unless
					// ShouldSkipDiagram is true for it and its category differs from the last
					// drawn one. Headers carry category None, so after a None draw they are always
					// rejected.
					if (value != null && value.IsHeader && (!DiagramHelpers.ShouldSkipDiagram(this.Project, value) || value.Category == _lastDrawnCategory))
						return;

					this.RaisePropertyChanging("SelectedItem");

					_selectedItem = value;

					// Synchronize overall editor viewport 
					var viewport = this.Services.Viewports.ActiveViewport as IModelEditorViewport;
					if (viewport != null)
						viewport.EditorContext.Diagrams.SelectedItem = value;

					// Redraws the newly selected item in the active viewport; the SelectedItem
					// notification comes after that draw.
					ReSelectSelectedItem();

					this.RaisePropertyChanged("SelectedItem");
				}
			}
		}

		/// <summary>
		/// This assumes the active viewport is an IModelEditorViewport, because the direct cast
		/// throws otherwise; every display toggle below depends on it.
		/// </summary>
		private WallRenderOptions ViewportRenderOptions
		{
			get { return ((IModelEditorViewport)this.Services.Viewports.ActiveViewport).EditorContext.RenderOptions; }
		}

		/// <summary>
		/// These options are not cached here: each getter reads the viewport, and each setter
		/// writes it and redraws only when the value actually changes.
		/// </summary>
		public bool ShowElements
		{
			get { return ViewportRenderOptions.ContoursShowElements; }
			set
			{
				if (ViewportRenderOptions.ContoursShowElements != value)
				{
					ViewportRenderOptions.ContoursShowElements = value;
					ReSelectSelectedItem();
					RaisePropertyChanged("ShowElements");
				}
			}
		}

		public bool ShowNodeNumbers
		{
			get { return ViewportRenderOptions.ShowMeshJointIdLabel; }
			set
			{
				if (ViewportRenderOptions.ShowMeshJointIdLabel != value)
				{
					ViewportRenderOptions.ShowMeshJointIdLabel = value;
					ReSelectSelectedItem();
					RaisePropertyChanged("ShowNodeNumbers");
				}
			}
		}

		public bool ShowShearForce
		{
			get { return ViewportRenderOptions.DiagramsShowShearForce; }
			set
			{
				if (ViewportRenderOptions.DiagramsShowShearForce != value)
				{
					ViewportRenderOptions.DiagramsShowShearForce = value;
					// Unlike ShowElements and ShowNodeNumbers, this option and the ones below
					// redraw through RedrawSelectedItem, which also calls OnViewReady.
					RedrawSelectedItem();
					RaisePropertyChanged("ShowShearForce");
				}
			}
		}

		public bool ShowStiffenerElementNumbers
		{
			get { return ViewportRenderOptions.ShowMeshStiffenerElementIdLabel; }
			set
			{
				if (ViewportRenderOptions.ShowMeshStiffenerElementIdLabel != value)
				{
					ViewportRenderOptions.ShowMeshStiffenerElementIdLabel = value;
					RedrawSelectedItem();
					RaisePropertyChanged("ShowStiffenerElementNumbers");
				}
			}
		}

		public bool FillDiagrams
		{
			get { return ViewportRenderOptions.FillDiagrams; }
			set
			{
				if (ViewportRenderOptions.FillDiagrams != value)
				{
					ViewportRenderOptions.FillDiagrams = value;
					RedrawSelectedItem();
					RaisePropertyChanged("FillDiagrams");
				}
			}
		}

		public bool ShowDiagramValues
		{
			get { return ViewportRenderOptions.DiagramsShowValues; }
			set
			{
				if (ViewportRenderOptions.DiagramsShowValues != value)
				{
					ViewportRenderOptions.DiagramsShowValues = value;
					RedrawSelectedItem();
					RaisePropertyChanged("ShowDiagramValues");
				}
			}
		}

		public bool ShowMinMaxDiagramValues
		{
			get { return ViewportRenderOptions.DiagramsShowMinMaxOnly; }
			set
			{
				if (ViewportRenderOptions.DiagramsShowMinMaxOnly != value)
				{
					ViewportRenderOptions.DiagramsShowMinMaxOnly = value;
					RedrawSelectedItem();
					RaisePropertyChanged("ShowMinMaxDiagramValues");
				}
			}
		}

		public double DiagramScale
		{
			get { return ViewportRenderOptions.DiagramsScale; }
			set
			{
				if (ViewportRenderOptions.DiagramsScale != value)
				{
					ViewportRenderOptions.DiagramsScale = value;
					RedrawSelectedItem();
					RaisePropertyChanged("DiagramScale");
				}
			}
		}

		#endregion

		#region Activation/Deactivation Methods

		public override void OnActivated()
		{
			// The bound options live in the active viewport's render options, which can differ
			// after a switch, so the bindings are told to re-read them.
			RaisePropertyChanged("ShowNodeNumbers");
			RaisePropertyChanged("ShowStiffenerElementNumbers");
			RaisePropertyChanged("ShowElements");
			RaisePropertyChanged("FillDiagrams");
			RaisePropertyChanged("ShowDiagramValues");
			RaisePropertyChanged("ShowMinMaxDiagramValues");
			RaisePropertyChanged("DiagramScale");
			RaisePropertyChanged("ShowShearForce");
			this.Services.GuiController.StatusBar.ClearTempMessage();

			// Availability is refreshed first, so the enabled-path check below sees the current
			// project.
			ItemsContainer.UpdateAvailability(this.Project);

			// If selected item is not in new items, use the default item.
			if (!ItemsContainer.AllItems.Contains(_selectedItem))
			{
				_selectedItem = DefaultItem;
			}

			var viewport = this.Services.Viewports.ActiveViewport as IModelEditorViewport;
			if (viewport != null)
			{
				// The viewport's remembered selection overrides the fallback above. It is replaced
				// by the default only if its path is not fully enabled and it is not a header.
				_selectedItem = viewport.EditorContext.Diagrams.SelectedItem as DiagramTreeItem ?? DefaultItem;
				if (!ItemsContainer.AllItems.Where(item => item.IsPathEnabled()).Contains(_selectedItem) && !(SelectedItem?.IsHeader ?? false))
				{
					// If selected item is not available, use the default item.
					_selectedItem = DefaultItem;
				}

				// Activating keeps the current camera; OnDeactivated may set this back to true.
				viewport.EditorContext.ViewportOptions.ZoomToModelOnNextRender = false;

				RaisePropertyChanged("SelectedItem");

				// Show only diagrams
				viewport.EditorContext.RenderOptions.ShowDiagrams = true;
				viewport.EditorContext.RenderOptions.ShowContours = false;

				// Apply the active scope as global setting.
				DisplayOptionApplier.ApplyScopeOptions(ViewportRenderOptions, this.Services.Renderer, ScopeType.Diagrams, true);
			}
			// Passing true means that redrawing the same concrete shear category skips the second
			// render pass; see needsUpdate in ReSelectItem.
			ReSelectSelectedItem(true);

			base.OnActivated();
		}

		public override void OnDeactivated()
		{
			if (IsActive)
			{
				// Leaving the panel while a wall cross-sectional or concrete shear diagram is
				// selected asks the viewport to zoom to the model on its next render.
				if (SelectedItem?.Category == DiagramCategory.WallConcreteShearForce ||
					SelectedItem?.Category == DiagramCategory.WallCrossSectionalForce)
				{
					var viewport = this.Services.Viewports.ActiveViewport as IModelEditorViewport;
					if (viewport != null) viewport.EditorContext.ViewportOptions.ZoomToModelOnNextRender = true;
				}
			}

			base.OnDeactivated();
		}

		#endregion

		#region View Model Event Handlers

		private void HandleModelChanged(object sender, ModelChangedEventArgs e)
		{
			// Undo and redo keep the current selection and expansion. Other edits clear the last
			// drawn category, fall back to the default item and collapse the tree. Both paths then
			// reapply units and refresh the results viewports.
			if (!e.IsUndoRedo)
			{
				_lastDrawnCategory = default(DiagramCategory?);
				_selectedItem = DefaultItem;
				RaisePropertyChanged("SelectedItem");
				_itemsContainer.ResetExpansion();
				// Synchronize overall editor viewport
				var viewport = this.Services.Viewports.ActiveViewport as IModelEditorViewport;
				if (viewport != null) viewport.EditorContext.Diagrams.SelectedItem = DefaultItem;
			}
			HandleDesignReseted();
		}

		private void HandleSolverProcessingCompleted(object sender, EventArgs e)
		{
			// Drawing is queued onto the application thread, not run in the raising context.
			LayoutHelper.BeginInvokeOnApplicationThread(() =>
			{
				this.InitializeAndDrawSelectedItem();
			});
		}

		private void HandleStateChange(object sender, EventArgs e)
		{
			// Only non-Solved states are handled here; the redraw after a successful solve comes
			// from HandleSolverProcessingCompleted.
			if (_solverResults.State != SolverState.Solved)
			{
				// Clearing the category means the next draw is compared against "nothing drawn".
				_lastDrawnCategory = default(DiagramCategory?);

				this.InvalidateViewportIfScopeIsResults();
				_itemsContainer.RefreshAll();

				// Viewports are re-selected only when there is no analytical model or it has no
				// elements.
				if (this.Services.AnalyticalModelCalculator.AnalyticalModel == null ||
					this.Services.AnalyticalModelCalculator.AnalyticalModel.NumberOfElements <= 0)
				{
					this.ReSelectSelectedItemForActiveResultsViewport();
				}
			}
		}

		private void HandleDesignReseted()
		{
			ItemsContainer.ApplyUnits(this.Project);
			foreach (var iModelEditorBox in this.Services.Viewports.Viewports.OfType<IModelEditorViewport>())
			{
				// This is an exact type comparison, so a subclass of ResultsEditorScope does not
				// match.
				if (iModelEditorBox.ScopeSettings.ActiveScope?.GetType() == typeof(ResultsEditorScope))
				{
					iModelEditorBox.OnViewPortModelChanged();
				}
			}
		}

		#endregion

		#region Private Methods

		private void InitializeAndDrawSelectedItem()
		{
			this.InvalidateViewportIfScopeIsResults();
			this.ReSelectSelectedItemForActiveResultsViewport();
		}

		private void InvalidateViewportIfScopeIsResults()
		{
			foreach (var viewport in this.Services.Viewports.Viewports.OfType<IModelEditorViewport>())
			{
				this.InvalidateIfScopeIsResults(viewport);
			}
		}

		private void ReSelectSelectedItemForActiveResultsViewport()
		{
			foreach (var viewport in this.Services.Viewports.Viewports)
			{
				if (viewport.ScopeSettings.ActiveScope?.GetType() == typeof(ResultsEditorScope))
				{
					var editorViewport = viewport as IModelEditorViewport;
					if (editorViewport != null)
					{
						this.ReSelectItem(editorViewport, editorViewport.EditorContext.Diagrams.SelectedItem as DiagramTreeItem);
					}
				}
			}
		}

		private void InvalidateIfScopeIsResults(IModelEditorViewport modelEditorViewport)
		{
			if (modelEditorViewport.ScopeSettings.ActiveScope?.GetType() == typeof(ResultsEditorScope))
			{
				// Solved shows results normally, and any other state shows the overlay. Only
				// Outdated and Idle set a message, so other non-Solved states keep whatever
				// message was already there.
				modelEditorViewport.Host.DisplayMode = _solverResults.State == SolverState.Solved
					? ViewportDisplayMode.Regular
					: ViewportDisplayMode.Overlay;

				modelEditorViewport.Host.Overlay.ButtonVisibility = Visibility.Collapsed;

				if (_solverResults.State == SolverState.Outdated)
				{
					modelEditorViewport.Host.Overlay.Message = Strings.StringTheModelHasChangedTheResultsAreOutdated;
				}
				else if (_solverResults.State == SolverState.Idle)
				{
					modelEditorViewport.Host.Overlay.Message = Strings.StringSolverNotExecuted;
				}

				modelEditorViewport.OnViewPortModelChanged();
			}
		}

		private void RedrawSelectedItem()
		{
			ReSelectSelectedItem();
			OnViewReady();
		}

		private void ReSelectSelectedItem(bool forceToUpdate = false)
		{
			var viewport = this.Services.Viewports.ActiveViewport as IModelEditorViewport;
			if (viewport != null)
			{
				// ReSelectItem returns the item it is given on every path. The result therefore
				// differs from SelectedItem only when SelectedItem was null and DefaultItem was
				// used instead.
				var newItem = ReSelectItem(viewport, SelectedItem ?? DefaultItem, forceToUpdate);
				if (newItem != SelectedItem)
				{
					_selectedItem = newItem;
					RaisePropertyChanged("SelectedItem");
				}

				newItem?.ExpandParents();
				viewport.OnViewPortModelChanged();
			}
		}

		private DiagramTreeItem ReSelectItem(IModelEditorViewport viewport, DiagramTreeItem item, bool forceToUpdate = false)
		{
			// When the viewport is uninitialised or busy, nothing is drawn and _lastDrawnCategory
			// stays unchanged.
			if (viewport?.EditorContext == null || viewport.Editor.IsBusy)
			{
				// When viewport has not been initialized or viewport is busy return the same item
				return item;
			}

			try
			{
				Services.Viewports.DisplayWaitCursor();
				// When results are not solved, the viewport only gets its overlay updated and no
				// render happens.
				if (_solverResults.State != SolverState.Solved)
				{
					// Update the view to show the items as disabled
					this.InvalidateIfScopeIsResults(viewport);
					return item;
				}

				// ReSelect the SelectedItem and update the view
				RaisePropertyChanged("SelectedItem");

				// A header that is not skipped and whose category was just drawn needs no new
				// render.
				if (item != null && item.IsHeader && !DiagramHelpers.ShouldSkipDiagram(this.Project, item) && item.Category == _lastDrawnCategory)
					return item;

				viewport.EditorContext.Diagrams.SelectedItem = item;

				var itemCategory = item?.Category;
				// For example, with the last category StiffenerInternalForce and a
				// WallConcreteShearForce item, needsUpdate is true and a second pass runs.
				// Redrawing WallConcreteShearForce over itself with forceToUpdate true gives
				// false. A null item gives true only if concrete shear was drawn last.
				var needsUpdate = !(itemCategory == _lastDrawnCategory && forceToUpdate)
					&& (itemCategory == DiagramCategory.WallConcreteShearForce || _lastDrawnCategory == DiagramCategory.WallConcreteShearForce);
				_lastDrawnCategory = itemCategory;

				viewport.Renderer.RenderView(true, false, true);

				if (needsUpdate)
				{
					viewport.Renderer.RenderView(false, false, true);
				}
			}
			catch (Exception ex)
			{
				// Drawing failures are reported through the error handler rather than thrown, and
				// the item is still returned.
				this.Services.ErrorsHandler.HandleUnexpectedException(
					"Failed to draw diagram",
					ex, this.Services.ApplicationInfo.AppInfo());
			}

			return item;
		}

		/// <summary>
		/// The first child of the Nuy cross-sectional group, or null when that group is empty;
		/// ReSelectItem accepts a null item.
		/// </summary>
		private DiagramTreeItem DefaultItem
		{
			get
			{
				return ItemsContainer.WallCrossSectionalForcesNuy.Children.FirstOrDefault();
			}
		}
		#endregion

		private readonly ISolverController _solverResults;

		private readonly DisplayOptionsPopupViewModel _displayOptionsPopup;

		private readonly DiagramsItemsContainer _itemsContainer = new DiagramsItemsContainer();

		private DiagramTreeItem _selectedItem;

		/// <summary>
		/// Null means nothing has been drawn since the last reset, which differs from None, the
		/// category that headers carry.
		/// </summary>
		private DiagramCategory? _lastDrawnCategory;
	}
}
