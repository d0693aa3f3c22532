/*
 * Runs the point load panel. The view model creates a properties editor when its view initialises,
 * attaches it on activation and applies the point-load display scope. It also calls OnViewReady
 * when the undo manager's properties or the view's load selection change, and it forwards binding
 * validation errors. On a non-undo model change it empties the node selection and resets the
 * loads. The editor re-applies the node selection after nodes move in the editor and shows a
 * single warning dialog for invalid loads. Its delete path removes the current case's point loads
 * from selected nodes under an undoable action, updates the snapping cache and re-renders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using App.Diagrams;
using EditorSupport;
using Panels;
using EditorServices;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.Viewports.API;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace PointLoadContexts
{
	#region View Model

	/// <summary>
	/// Model for Point Loads
	/// </summary>
	internal sealed class PointLoadsViewModel : ViewModel2<IPointLoadsView>, INotifyPropertyChanged,
											   IViewHost<IPointLoadsView>, ILinearLoadsViewModel, ILoadPanel
	{
		#region Private Fields

		/// <summary>
		/// Assigned in OnViewInitialized; Activate dereferences it directly right after
		/// EnsureViewCreated.
		/// </summary>
		private PointLoadPropertiesEditor propertiesEditor;

		#endregion Private Fields

		#region Constructors

		/// <summary>
		/// Both the factory and the context are null-checked. The undo manager and project
		/// subscriptions last as long as this object.
		/// </summary>
		public PointLoadsViewModel(Lazy<IPointLoadsView> view, IServiceContainer services,
			IPointLoadContextBase pointLoadContext, DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory)
			: base(view, services)
		{
			if (displayOptionsViewModelFactory == null)
				throw new ArgumentNullException(nameof(displayOptionsViewModelFactory));

			this.PointLoadContext = pointLoadContext ?? throw new ArgumentNullException("pointLoadContext");
			this.UndoManager.PropertyChanged += OnUndoManagerPropertyChanged;
			this.Project.ModelChanged += OnProjectModelChanged;
			this.DisplayOptionsPopup = displayOptionsViewModelFactory.Create(ScopeType.PointLoads);
		}

		#endregion Constructors

		#region Public Properties

		public IPointLoadContextBase PointLoadContext { get; }

		public DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }

		public PointLoadPropertiesEditor PropertiesEditor
		{
			get
			{
				return this.propertiesEditor;
			}
			set
			{
				// The equality check stops a notification from being raised when the same instance
				// is assigned again.
				if (this.propertiesEditor != value)
				{
					this.propertiesEditor = value;
					this.RaisePropertyChanged(nameof(PropertiesEditor));
				}
			}
		}

		#endregion Public Properties

		#region Public Methods

		public void Deactivate()
		{
			this.PropertiesEditor?.Detach();
		}

		void ILinearLoadsViewModel.Reset() => Deactivate();

		void ILinearLoadsViewModel.SetDataContext() => Activate();

		/// <summary>
		/// The view is created and bound properties are refreshed before the editor attaches. Scope
		/// display options are applied only when the active viewport is a model editor.
		/// </summary>
		public void Activate()
		{
			EnsureViewCreated();

			// Refreshes all the properties with the current values from the viewmodel. Call this when needed.
			RefreshAllProperties();

			this.PropertiesEditor.Attach();

			if (this.Services.Viewports.ActiveViewport is IModelEditorViewport activeModelEditor)
			{
				DisplayOptionApplier.ApplyScopeOptions(activeModelEditor.EditorContext.RenderOptions,
					this.Services.Renderer, ScopeType.PointLoads, true);
			}
		}

		#endregion Public Methods

		#region Protected Methods

		protected override void OnViewInitialized(IPointLoadsView view)
		{
			base.OnViewInitialized(view);

			// The view serves as the editor's IPanelView and is also the source of the validation
			// and selection events wired below.
			this.PropertiesEditor = new PointLoadPropertiesEditor(this.Services, this.PointLoadContext, view);

			view.BindingValidationOccurred += OnValidation;
			view.LoadsSelectionChanged += OnLoadsSelectionChanged;
		}

		#endregion Protected Methods

		#region Private Methods

		private void OnUndoManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnViewReady();
		}

		/// <summary>
		/// For changes that do not come from undo or redo, the selection is replaced with an empty
		/// node list and ReplaceExistingLoad is set before the loads are reset. Both calls cast the
		/// context to ILoadValidator, so it must implement that interface.
		/// </summary>
		private void OnProjectModelChanged(object sender, ModelChangedEventArgs e)
		{
			if (!e.IsUndoRedo)
			{
				((ILoadValidator)this.PointLoadContext).UpdateSelection(new List<NodeModel>(), false, true);
				this.PointLoadContext.ReplaceExistingLoad = true;
				((ILoadValidator)this.PointLoadContext).ResetLoads(false);
			}
		}

		private void OnLoadsSelectionChanged(object sender, EventArgs e)
		{
			this.OnViewReady();
		}

		private void OnValidation(object sender, ValidationErrorEventArgs e)
		{
			HandleBindingValidationError(e);
		}

		#endregion Private Methods
	}

	#endregion View Model

	#region PropertiesEditor

	/// <summary>
	/// Logic for PointLoadPropertiesEditor
	/// </summary>
	internal sealed class PointLoadPropertiesEditor : EditorViewModelBase
	{
		#region Private Fields

		private readonly IPanelView inputEditor;
		private readonly ILoadValidator pointLoadContext;
		private Telerik.Windows.Controls.DelegateCommand clearLoadsCommand;
		/// <summary>
		/// Set while a warning dialog is pending, so only one invalid-load warning is shown at a
		/// time.
		/// </summary>
		private bool isClosing;

		#endregion Private Fields

		#region Constructors

		public PointLoadPropertiesEditor(IServiceContainer services, ILoadValidator pointLoadContext,
												  IPanelView inputEditor) : base(services)
		{
			this.inputEditor = inputEditor;

			this.clearLoadsCommand = new Telerik.Windows.Controls.DelegateCommand(ClearLoads, CanClearLoads);
			this.pointLoadContext = pointLoadContext;
		}

		#endregion Constructors

		#region Public Properties

		public ILoadValidator PointLoadContext => pointLoadContext;
		/// <summary>
		/// Null when there is no active editor.
		/// </summary>
		public App.Diagrams.EditorContext2 EditorContext => this.Services.Viewports.ActiveEditor?.EditorContext;

		public Telerik.Windows.Controls.DelegateCommand ClearLoadsCommand => this.clearLoadsCommand;

		public WallRenderOptions ViewportRenderOptions => ((IModelEditorViewport)this.Services.Viewports.ActiveViewport)?.EditorContext.RenderOptions;

		#endregion Public Properties

		#region Public Methods

		public void Detach()
		{
			IsActive = false;
			Services.LoadsContext.SelectedLoadCaseChanged -= OnLoadCaseChanged;
			PointLoadContext.PropertyChanged -= OnPointLoadContextPropertyChanged;
			PointLoadContext.EditionCompleted -= OnEditionCompleted;
			PointLoadContext.AssignedInvalidLoad -= OnInvalidLoadAssigned;
			Services.MessageBus.EditorNodeMoved -= OnModelMovedInEditor;
		}

		/// <summary>
		/// Detach runs first so that repeated Attach calls do not add handlers twice. The handlers
		/// are subscribed before the validity check and the UI-thread refresh.
		/// </summary>
		public void Attach()
		{
			Detach();
			IsActive = true;
			Services.LoadsContext.SelectedLoadCaseChanged += OnLoadCaseChanged;
			PointLoadContext.PropertyChanged += OnPointLoadContextPropertyChanged;
			PointLoadContext.EditionCompleted += OnEditionCompleted;
			PointLoadContext.AssignedInvalidLoad += OnInvalidLoadAssigned;
			Services.MessageBus.EditorNodeMoved += OnModelMovedInEditor;

			if (!PointLoadContext.IsValid)
				Services.MouseAndKeyboard.CancelEdition(inputEditor, true);

			this.PointLoadContext.RefreshOnUiThread();

			this.RaisePropertyChanged(nameof(this.ViewportRenderOptions));
		}

		public void ApplyNodeSelection(IList<NodeModel> selectedNodes)
		{
			PointLoadContext.UpdateSelection(selectedNodes, false, true);
			this.RefreshState();
		}
		#endregion Public Methods

		#region Protected Methods

		protected override void RefreshState()
		{
			base.RefreshState();
			ClearLoadsCommand.InvalidateCanExecute();
		}

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// The selection is re-applied only when the selection state reports nodes as OnlySelected;
		/// in every other case an empty list is applied, which clears the context's selection.
		/// </summary>
		private void OnModelMovedInEditor(object sender, EventArgs e)
		{
			var selectionManager = EditorContext.Selection;
			if (selectionManager.State.Nodes.OnlySelected)
				ApplyNodeSelection(selectionManager.Nodes.SelectedObjects.ToList());
			else
				ApplyNodeSelection(new List<NodeModel>());

		}

		private void OnPointLoadContextPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.RefreshState();
		}

		/// <summary>
		/// The first invalid load sets the flag, blocks keyboard events and posts the dialog to the
		/// application thread. Later notifications are ignored until the dialog's Show call
		/// returns, after which the flag and keyboard events are restored.
		/// </summary>
		private void OnInvalidLoadAssigned(object sender, EventArgs e)
		{
			if (this.isClosing)
				return;

			this.isClosing = true;
			this.PointLoadContext.DisableKeyboardEvents = true;

			LayoutHelper.BeginInvokeOnApplicationThread(
				() =>
				{
					this.Services.DialogService.Show(this.Services.DialogService.ActiveWindow,
						"Invalid load value", this.Services.ApplicationInfo.ApplicationName,
						MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.None);
					this.isClosing = false;
					this.PointLoadContext.DisableKeyboardEvents = false;
				});

		}
		private void OnEditionCompleted(object sender, EventArgs e)
		{
			this.RenderPointLoads();
		}

		private void OnLoadCaseChanged(object sender, LoadCaseChangedEventArgs e)
		{
			this.RefreshState();
		}

		/// <summary>
		/// Nodes are rendered before point loads, and both are drawn inside one render scope; the
		/// state refresh follows disposal of the scope.
		/// </summary>
		private void RenderPointLoads()
		{
			using (this.Services.Renderer.BeginRenderScope())
			{
				this.Services.Renderer.NodesRenderer.Render();
				this.Services.Renderer.PointLoadsRenderer.Render();
				this.Services.Renderer.DrawAll();
			}

			this.RefreshState();
		}

		/// <summary>
		/// An empty selection exits without an undo entry. After the undoable delete, the snapping
		/// cache is rebuilt from the project context when the active viewport is a model editor,
		/// and then loads are re-rendered. Any exception goes to the error handler.
		/// </summary>
		private void DeleteSelectedLoadsInCurrentLoadCase()
		{
			try
			{
				var hasSelection = PointLoadContext.CurrentSelection.Any();
				if (!hasSelection)
				{
					return;
				}

				this.Services.Editor.RunUndoableAction(HandleDeleteSelectedLoadCase);
				var viewport = this.Services.Viewports.ActiveViewport as IModelEditorViewport;
				viewport?.EditorContext.SnappingCache.UpdateFromModelArgs(viewport.EditorContext.ProjectContext);
				this.RenderPointLoads();
			}
			catch (Exception ex)
			{
				Services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.Localize(), ex, null);
			}
		}

		private bool CanClearLoads(object arg)
		{
			// Always enabled outside select mode. In select mode it requires a model and a
			// selected load case.
			return !IsInSelectMode || (Project.Model != null && Services.LoadsContext.SelectedLoadCase != null);
		}

		/// <summary>
		/// Select mode deletes loads from the selected nodes. Otherwise an invalid pending edit is
		/// cancelled and the loads are reset.
		/// </summary>
		private void ClearLoads(object arg)
		{
			if (IsInSelectMode)
			{
				DeleteSelectedLoadsInCurrentLoadCase();
				return;
			}

			if (!this.PointLoadContext.IsValid)
			{
				Services.MouseAndKeyboard.CancelEdition(inputEditor, true);
			}

			this.PointLoadContext.ResetLoads(true);
		}

		#endregion Private Methods

		#region Private Delegates

		/// <summary>
		/// Returns true if at least one selected node had a point load removed for the current
		/// case. For example, with three selected nodes where only one carries a load in that case,
		/// the result is true. With no load case selected, null is passed to RemovePointLoad.
		/// </summary>
		private bool HandleDeleteSelectedLoadCase()
		{
			bool undoRequired = false;
			foreach (NodeModel selectedNode in PointLoadContext.CurrentSelection)
			{
				bool anyLoadsInCurrentLoadCase = selectedNode.Assignments.RemovePointLoad(
					this.Services.LoadsContext.SelectedLoadCase?.Case);
				if (anyLoadsInCurrentLoadCase)
				{
					undoRequired = true;
				}
			}

			this.PointLoadContext.ResetLoads(true);
			return undoRequired;
		}
		#endregion
	}

	#endregion PropertiesEditor
}
