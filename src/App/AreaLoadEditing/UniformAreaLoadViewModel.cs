/*
 * Connects a uniform area load editing context to the editor services so the ribbon can react to
 * edits and clear loads. Attach subscribes to load-case changes and to the context's
 * property-changed, edition-completed and invalid-load events, and Detach removes the same four
 * handlers. Attach calls Detach first, so calling it again never doubles a subscription. The
 * clear-loads command has two behaviours. In select mode it removes the selected load case's
 * uniform area loads from the selected shapes inside an undoable action and redraws. Otherwise it
 * resets the context's configuration.
 */
namespace App.AreaLoadEditing {
    using WallInfrastructure;
    using EditorServices;
    using App.Diagrams;
    using Helpers;
    using System.Windows.Controls;
    using System;
    using MeldaZa.Products.Wall.Resources;
    using System.Linq;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.Products.Wall.Editor;
    using MeldaZa.CoreAssets.Localizer;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Ribbon view model for editing uniform area loads.
    /// </summary>
    internal sealed class UniformAreaLoadViewModel : EditorViewModelBase
    {
        #region Fields

        /// <summary>
        /// The panel view handed to CancelEdition whenever the context reports that it is not
        /// valid.
        /// </summary>
        private readonly IPanelView tool;
        /// <summary>
        /// Set when an invalid-load dialog has been queued and cleared after it closes, so a burst
        /// of invalid-load events yields one dialog.
        /// </summary>
        private bool isShowingInvalidLoadMessage;
        private readonly Telerik.Windows.Controls.DelegateCommand clearLoadsCommand;
        private readonly AreaLoadEditorContext uniformAreaLoadContext;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UniformAreaLoadViewModel" /> class.
        /// </summary>
        /// <param name="contextProvider">The <see cref="IServiceContainer" /> instance.</param>
        /// <param name="uniformAreaLoadContext">The <see cref="AreaLoadEditorContext" /> instance.</param>
        /// <param name="tool">The <see cref="IPanelView" /> instance.</param>
        public UniformAreaLoadViewModel(IServiceContainer contextProvider, AreaLoadEditorContext uniformAreaLoadContext, IPanelView tool)
            : base(contextProvider)
        {
            this.tool = tool;
            this.uniformAreaLoadContext = uniformAreaLoadContext;

            // CanClearLoads is re-evaluated only when RefreshCanExecute calls
            // InvalidateCanExecute, not on every requery.
            this.clearLoadsCommand = new Telerik.Windows.Controls.DelegateCommand(this.ClearLoads, this.CanClearLoads);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="DelegateCommand" /> instance responsible for clearing loads.
        /// </summary>
        public Telerik.Windows.Controls.DelegateCommand ClearLoadsCommand
        {
            get { return this.clearLoadsCommand; }
        }

        /// <summary>
        /// Gets the uniform area load editing context.
        /// </summary>
        public AreaLoadEditorContext UniformAreaLoadContext
        {
            get { return this.uniformAreaLoadContext; }
        }

        /// <summary>
        /// Gets the rendering options of the active model editor viewport.
        /// </summary>
        public MeldaZa.CoreAssets.Wall.Core.Rendering.Core.WallRenderOptions ViewportRenderOptions
        {
            get
            {
                // A null active viewport casts to null, and the null-conditional access below then
                // makes the property return null.
                MeldaZa.Products.Wall.Viewports.API.IModelEditorViewport modelViewport = (MeldaZa.Products.Wall.Viewports.API.IModelEditorViewport)this.Services.Viewports.ActiveViewport;
                return modelViewport?.EditorContext.RenderOptions;
            }
        }


        #endregion

        #region Other Methods

        /// <summary>
        /// Removing handlers that were never added has no effect, so Detach can run before any
        /// Attach, as Attach itself does.
        /// </summary>
        public void Detach()
        {
            this.IsActive = false;

            this.Services.LoadsContext.SelectedLoadCaseChanged -= this.OnSelectedLoadCaseChanged;
            this.UniformAreaLoadContext.PropertyChanged -= this.OnContextPropertyChanged;
            this.UniformAreaLoadContext.EditionCompleted -= this.OnEditionCompleted;
            this.UniformAreaLoadContext.AssignedInvalidLoad -= this.OnAssignedInvalidLoad;
        }

        public void Attach()
        {
            // Detaching first means the handlers added below are attached exactly once, however
            // many times Attach is called.
            this.Detach();

            // An invalid context cancels the tool's current edition before the context is
            // refreshed and the view model becomes active.
            if (!this.UniformAreaLoadContext.IsValid)
            {
                this.Services.MouseAndKeyboard.CancelEdition(this.tool, true);
            }

            this.UniformAreaLoadContext.RefreshOnUiThread();
            this.RaisePropertyChanged("ViewportRenderOptions");

            this.IsActive = true;
            this.RaisePropertyChanged("ViewportRenderOptions");

            this.Services.LoadsContext.SelectedLoadCaseChanged += this.OnSelectedLoadCaseChanged;
            this.UniformAreaLoadContext.PropertyChanged += this.OnContextPropertyChanged;
            this.UniformAreaLoadContext.EditionCompleted += this.OnEditionCompleted;
            this.UniformAreaLoadContext.AssignedInvalidLoad += this.OnAssignedInvalidLoad;

            // Runs after the subscriptions so the clear command's enabled state matches the
            // context as just refreshed.
            this.RefreshCanExecute();
        }

        /// <inheritdoc />
        protected override void RefreshCanExecute()
        {
            base.RefreshCanExecute();

            this.ClearLoadsCommand.InvalidateCanExecute();
        }

        private void OnContextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any context property may affect CanClearLoads, so the command state is re-evaluated
            // on every change.
            this.RefreshCanExecute();
        }
        private void OnEditionCompleted(object sender, EventArgs e)
        {
            this.RefreshRendering();
        }

        private void OnSelectedLoadCaseChanged(object sender, LoadCaseChangedEventArgs e)
        {
            MeldaZa.Products.Wall.Viewports.API.IModelEditorViewport modelViewport = this.Services.Viewports.ActiveViewport as MeldaZa.Products.Wall.Viewports.API.IModelEditorViewport;
            // The remembered slab selection is dropped only when a model editor viewport is active
            // and the load case change is not flagged silent.
            if (modelViewport != null && !e.SilentChange)
            {
                this.UniformAreaLoadContext.PreviousSelectedSlabs.Clear();
            }
        }

        private void OnAssignedInvalidLoad(object sender, System.EventArgs e)
        {
            if (this.isShowingInvalidLoadMessage)
            {
                return;
            }

            this.isShowingInvalidLoadMessage = true;

            // Keyboard events stay disabled on the context until ShowInvalidLoadMessage re-enables
            // them after the dialog.
            this.UniformAreaLoadContext.DisableKeyboardEvents = true;

            // The dialog is posted rather than shown inline. Further invalid-load events that
            // arrive before it runs return early on the flag.
            LayoutHelper.BeginInvokeOnApplicationThread(this.ShowInvalidLoadMessage);
        }

        private bool CanClearLoads(object arg)
        {
            // Outside select mode the command is always enabled. In select mode it needs a model,
            // a non-empty selection and a selected load case.
            return !this.IsInSelectMode || (
                this.Project.Model != null &&
                this.UniformAreaLoadContext.CurrentSelection.Any() &&
                this.Services.LoadsContext.SelectedLoadCase != null);
        }

        private void ClearLoads(object arg)
        {
            // Select mode removes loads from the selected shapes. Any other mode cancels an
            // invalid edition and then resets the context's configuration.
            if (this.IsInSelectMode)
            {
                this.UpdateSelectedShapes();
            }
            else
            {
                if (!this.UniformAreaLoadContext.IsValid)
                {
                    this.Services.MouseAndKeyboard.CancelEdition(this.tool, true);
                }

                this.UniformAreaLoadContext.ResetConfiguration(true);
            }
        }

        private void RefreshRendering()
        {
            // Nodes and uniform area loads are rendered and drawn within one render scope. Command
            // states are then refreshed, because the model may have changed.
            using (this.Services.Viewports.Renderer.BeginRenderScope())
            {
                this.Services.Renderer.NodesRenderer.Render();
                this.Services.Renderer.UniformAreaLoadsRenderer.Render();
                this.Services.Renderer.DrawAll();
            }

            this.RefreshCanExecute();
        }

        private void UpdateSelectedShapes()
        {
            try
            {
                // An empty selection returns before any undo entry is recorded or any redraw
                // happens.
                if (!this.UniformAreaLoadContext.CurrentSelection.Any())
                {
                    return;
                }

                this.Services.Editor.RunUndoableAction(this.AssignLoadCaseToSelection);

                this.RefreshRendering();
            }
            catch (System.Exception e)
            {
                // Any exception from the removal or redraw is reported with a localized message
                // instead of propagating to the command.
                this.Services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.Localize(), e, null);
            }
        }
        private void ShowInvalidLoadMessage()
        {
            this.Services.DialogService.Show(
                this.Services.DialogService.ActiveWindow,
                "Invalid load value",
                this.Services.ApplicationInfo.ApplicationName,
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Exclamation,
                System.Windows.MessageBoxResult.OK,
                System.Windows.MessageBoxOptions.None);

            // The flag and keyboard events are restored only after Show returns, so a new
            // invalid-load event is accepted again from then on.
            this.isShowingInvalidLoadMessage = false;

            this.UniformAreaLoadContext.DisableKeyboardEvents = false;
        }

        private void AssignLoadCaseToSelection()
        {
            // Runs inside RunUndoableAction from UpdateSelectedShapes: loads are removed from each
            // selected shape, then the configuration is reset.
            this.UniformAreaLoadContext.CurrentSelection.ForEach(this.AssignSelectedLoadCase);
            this.UniformAreaLoadContext.ResetConfiguration(true);
        }

        private void AssignSelectedLoadCase(MeldaZa.Products.Wall.Model.Entities.ShapeModel shape)
        {
            // If no load case is selected, null is passed as the load case to remove.
            shape.Assignments.RemoveUniformAreaLoad(this.Services.LoadsContext.SelectedLoadCase?.Case);
        }


        #endregion
    }
}
