/*
 * Runs the linear area load panel. The view model builds a properties editor once its lazily
 * created view is initialised. Activating the panel attaches that editor and applies the
 * linear-area-load display scope to the active model editor viewport. While attached, the editor
 * listens to load case, context, project and definition events and refreshes its state on each
 * one, which re-evaluates the clear command. Clearing either wipes the form values, or, in select
 * mode, removes the current load case's linear area load from every selected shape inside an
 * undoable action and then re-renders.
 */
using System.ComponentModel;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using System.Linq;
using System.Collections.Generic;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System;
using App.Diagrams;
using EditorSupport;
using Gui.Wall.Selection;
using Panels;
using EditorServices;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace LinearAreaLoads
{
    #region View Model

    /// <summary>
    /// Model for Linear Area Loads
    /// </summary>
    internal sealed class LinearAreaLoadsViewModel : ViewModel2<ILinearAreaLoadsView>, INotifyPropertyChanged,
                                                    IViewHost<ILinearAreaLoadsView>, ILinearLoadsViewModel, ILinearAreaLoadPanel
    {
        #region Private Fields

        /// <summary>
        /// Stays null until OnViewInitialized creates it, which is why Activate and Deactivate
        /// reach it through null-conditional calls.
        /// </summary>
        private LinearAreaLoadPropertiesEditor2 propertiesEditor;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Only the factory is null-checked here. The project ModelChanged subscription lasts as
        /// long as this object, so non-undo model edits clear the form whether or not the panel is
        /// active.
        /// </summary>
        public LinearAreaLoadsViewModel(Lazy<ILinearAreaLoadsView> view, IServiceContainer services,
                                       IAreaLoadEditor linearAreaLoadContext,
                                       DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory)
                                       : base(view, services)
        {
            if (displayOptionsViewModelFactory == null)
            {
                throw new ArgumentNullException(nameof(displayOptionsViewModelFactory));
            }

            this.LinearAreaLoadContext = linearAreaLoadContext;
            this.Project.ModelChanged += OnProjectModelChanged;
            this.DisplayOptionsPopup = displayOptionsViewModelFactory.Create(ScopeType.LinearAreaLoads);
        }

        #endregion Constructors

        #region Public Properties

        public IAreaLoadEditor LinearAreaLoadContext { get; }
        
        public DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }

        /// <summary>
        /// SetProperty raises the change notification, so bindings pick up the editor that
        /// OnViewInitialized assigns.
        /// </summary>
        public LinearAreaLoadPropertiesEditor2 PropertiesEditor
        {
            get
            {
                return this.propertiesEditor;
            }
            set
            {
                this.SetProperty(ref this.propertiesEditor, value, nameof(PropertiesEditor));
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The ILinearLoadsViewModel hooks map onto Deactivate and Activate, so hosts using that
        /// interface get the same attach and detach behaviour.
        /// </summary>
        void ILinearLoadsViewModel.Reset() => Deactivate();

        void ILinearLoadsViewModel.SetDataContext() => Activate();

        /// <summary>
        /// The view is created and bound properties are refreshed before the editor attaches.
        /// Display scope options are applied only when the active viewport is a model editor; any
        /// other viewport type skips that step.
        /// </summary>
        public void Activate()
        {
            EnsureViewCreated();

            // Refreshes all the properties with the current values from the viewmodel. Call this when needed.
            RefreshAllProperties();

            this.PropertiesEditor?.Attach();

            if (this.Services.Viewports.ActiveViewport is IModelEditorViewport activeModelEditor)
            {
                DisplayOptionApplier.ApplyScopeOptions(activeModelEditor.EditorContext.RenderOptions,
                    this.Services.Renderer, ScopeType.LinearAreaLoads, true);
            }
        }

        public void Deactivate()
        {
            PropertiesEditor?.Detach();
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void OnViewInitialized(ILinearAreaLoadsView view)
        {
            base.OnViewInitialized(view);

            // The view is handed to the editor as its IPanelView so the editor can cancel an edit
            // in progress there whenever the context reports itself invalid.
            PropertiesEditor = new LinearAreaLoadPropertiesEditor2(this.Services, this.LinearAreaLoadContext, this.View);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Changes that come from undo or redo leave the form values alone; every other model
        /// change clears them.
        /// </summary>
        private void OnProjectModelChanged(object sender, ModelChangedEventArgs e)
        {
            if (!e.IsUndoRedo)
            {
                this.LinearAreaLoadContext.ClearFormValues(false);
            }
        }

        #endregion
    }

    #endregion View Model

    #region PropertiesEditor

    /// <summary>
    /// Logic for LinearAreaLoadPropertiesEditor2
    /// </summary>
    internal sealed class LinearAreaLoadPropertiesEditor2 : EditorViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// The panel that CancelEdition targets when the load context is invalid.
        /// </summary>
        private readonly IPanelView inputEditor;
        private readonly IValidatable linearAreaLoadContext;
        /// <summary>
        /// Runs ClearLoads, with CanClearLoads deciding availability; RefreshState forces that
        /// check to run again.
        /// </summary>
        private Telerik.Windows.Controls.DelegateCommand clearLoadsCommand;

        #endregion Private Fields

        #region Constructors

        public LinearAreaLoadPropertiesEditor2(IServiceContainer services, IValidatable linearAreaLoadContext, IPanelView inputEditor)
                                                        : base(services)
        {
            this.inputEditor = inputEditor;

            this.clearLoadsCommand = new Telerik.Windows.Controls.DelegateCommand(ClearLoads, CanClearLoads);
            this.linearAreaLoadContext = linearAreaLoadContext;
        }

        #endregion Constructors

        #region Public Properties

        public IValidatable LinearAreaLoadContext => linearAreaLoadContext;

        public Telerik.Windows.Controls.DelegateCommand ClearLoadsCommand => this.clearLoadsCommand;

        /// <summary>
        /// Yields null when there is no active viewport. The direct cast expects any active
        /// viewport to be an IModelEditorViewport.
        /// </summary>
        public WallRenderOptions ViewportRenderOptions => ((IModelEditorViewport)this.Services.Viewports.ActiveViewport)?.EditorContext.RenderOptions;

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Detach runs first so that repeated Attach calls do not stack duplicate handlers. An
        /// invalid context cancels the pending edit before refreshing, and ViewportRenderOptions is
        /// re-announced because the active viewport may have changed while the editor was detached.
        /// </summary>
        public void Attach()
        {
            Detach();
            IsActive = true;

            if (!this.LinearAreaLoadContext.IsValid)
            {
                this.Services.MouseAndKeyboard.CancelEdition(this.inputEditor, true);
            }

            this.LinearAreaLoadContext.RefreshOnUiThread();

            this.RaisePropertyChanged(nameof(this.ViewportRenderOptions));

            Services.LoadsContext.SelectedLoadCaseChanged += OnLoadCaseChanged;
            this.LinearAreaLoadContext.PropertyChanged += OnLinearAreaLoadContextPropertyChanged;
            this.LinearAreaLoadContext.EditionCompleted += OnEditionCompleted;

            Project.ModelChanged += OnProjectModelChanged;
            Services.MessageBus.DefinitionsChanged += OnDefinitionsChanged;
            RefreshState();
        }

        /// <summary>
        /// Removing a handler that was never added does nothing on a .NET event, so Detach works
        /// even when Attach never ran.
        /// </summary>
        public void Detach()
        {
            IsActive = false;

            Services.LoadsContext.SelectedLoadCaseChanged -= OnLoadCaseChanged;
            this.LinearAreaLoadContext.PropertyChanged -= OnLinearAreaLoadContextPropertyChanged;
            this.LinearAreaLoadContext.EditionCompleted -= OnEditionCompleted;

            Project.ModelChanged -= OnProjectModelChanged;
            Services.MessageBus.DefinitionsChanged -= OnDefinitionsChanged;
        }

        /// <summary>
        /// The context's selection is updated first, so the refresh that follows sees the new
        /// shapes.
        /// </summary>
        public void ApplyShapeSelection(IList<ShapeModel> selectedShapes)
        {
            this.LinearAreaLoadContext.UpdateSelection(selectedShapes, false, true);
            RefreshState();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The base refresh runs first; invalidating afterwards makes the UI query CanClearLoads
        /// again.
        /// </summary>
        protected override void RefreshState()
        {
            base.RefreshState();
            ClearLoadsCommand.InvalidateCanExecute();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// DrawAll runs inside the render scope after the linear area loads renderer has rebuilt
        /// its output. The state refresh happens once the scope is disposed.
        /// </summary>
        private void RenderLoad()
        {
            using (this.Services.Renderer.BeginRenderScope())
            {
                this.Services.Renderer.LinearAreaLoadsRenderer.Render();
                this.Services.Renderer.DrawAll();
            }
            this.RefreshState();
        }

        private void OnLinearAreaLoadContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RefreshState();
        }

        private void OnEditionCompleted(object sender, EventArgs e)
        {
            RenderLoad();
        }

        /// <summary>
        /// A non-silent load case switch forgets the previously selected plates, while a silent
        /// switch keeps them; both refresh the state.
        /// </summary>
        private void OnLoadCaseChanged(object sender, LoadCaseChangedEventArgs e)
        {
            if (!e.SilentChange)
            {
                this.LinearAreaLoadContext.PreviousSelectedPlates.Clear();
            }
            RefreshState();
        }

        private void OnDefinitionsChanged(object sender, EventArgs e)
        {
            RefreshState();
        }

        private void OnProjectModelChanged(object sender, ModelChangedEventArgs e)
        {
            RefreshState();
        }

        /// <summary>
        /// An empty selection returns without creating an undo entry or rendering anything. Any
        /// exception is passed to the error handler with a localized message, so the command does
        /// not throw back into the UI.
        /// </summary>
        private void DeleteSelectedLoadsInCurrentLoadCase()
        {
            try
            {
                var hasSelection = this.LinearAreaLoadContext.CurrentSelection.Any();
                if (!hasSelection)
                {
                    return;
                }
                this.Services.Editor.RunUndoableAction(this.HandleDeleteSelectedLoadsInCurrentLoadCase);
                this.RenderLoad();
            }
            catch (Exception ex)
            {
                Services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.Localize(), ex, null);
            }
        }

        private bool CanClearLoads(object arg)
        {
            // Outside select mode the command is always enabled. In select mode it needs both a
            // model and a selected load case; for example, select mode with no load case selected
            // disables it.
            return !IsInSelectMode || (Project.Model != null && Services.LoadsContext.SelectedLoadCase != null);
        }

        /// <summary>
        /// Select mode deletes loads from the selected shapes. Otherwise an invalid pending edit is
        /// cancelled before the form is cleared.
        /// </summary>
        private void ClearLoads(object arg)
        {
            if (IsInSelectMode)
            {
                DeleteSelectedLoadsInCurrentLoadCase();
                return;
            }

            if (!this.LinearAreaLoadContext.IsValid)
            {
                Services.MouseAndKeyboard.CancelEdition(inputEditor, true);
            }

            this.LinearAreaLoadContext.ClearFormValues(true);
        }

        #endregion Private Methods

        #region Private Delegates

        /// <summary>
        /// Runs inside the undoable action. The load case is read once before the loop, so every
        /// shape loses the load for the same case, and that case is null when none is selected. The
        /// selection is copied with ToList so the removals iterate over a fixed snapshot.
        /// </summary>
        private void HandleDeleteSelectedLoadsInCurrentLoadCase()
        {
            if (!LinearAreaLoadContext.IsValid)
            {
                Services.MouseAndKeyboard.CancelEdition(inputEditor, true);
            }

            var currentCase = Services.LoadsContext.SelectedLoadCase?.Case;
            void deleteSelectedLoadsInCurrentLoadCase(ShapeModel selected)
            {
                selected.Assignments.RemoveLinearAreaLoad(currentCase);
            }

            var currentShapeSelection = this.LinearAreaLoadContext.CurrentSelection.ToList();
            currentShapeSelection.ForEach(deleteSelectedLoadsInCurrentLoadCase);
            
            this.LinearAreaLoadContext.ClearFormValues(true);
        }
        #endregion
    }

    #endregion PropertiesEditor
}
