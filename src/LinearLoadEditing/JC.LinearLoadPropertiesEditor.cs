/*
 * Drives load editing for the current selection through an ILinearLoadValidatable context.
 * SubscribeEvents attaches handlers to the load-case context, the load context, the project model
 * and the message bus, and UnsubscribeEvents detaches them and marks the editor inactive. Most
 * handlers lead into OnEditorStateChanged, which also re-evaluates the Clear command. In select
 * mode that command removes uniform line loads for the selected load case inside an undoable
 * action; in other modes it only resets the entered values. An invalid-load notification shows one
 * deferred dialog while keyboard events are disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using App.Diagrams;
using EditorSupport;
using EditorServices;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Viewports.API;
using Telerik.Windows.Controls;
using WallInfrastructure;

namespace LinearLoadEditing
{
    internal sealed class LinearLoadPropertiesEditor : EditorViewModelBase
    {
        /// <summary>
        /// Set when an invalid-load dialog is queued and cleared only after that dialog's Show call
        /// returns, so notifications are not stacked into several dialogs.
        /// </summary>
        private bool cancelWithDelay;
        /// <summary>
        /// The panel view passed to CancelEdition whenever the context is found invalid.
        /// </summary>
        private readonly IPanelView editorForOperationToCancel;
        private readonly DelegateCommand clearLoadsCommand;
        private readonly ILinearLoadValidatable linearLoadContext;

        public LinearLoadPropertiesEditor(IServiceContainer services, ILinearLoadValidatable linearLoadContext, IPanelView editor) : base(services)
        {
            this.editorForOperationToCancel = editor;
            // Execute and CanExecute of the single Clear command; its enabled state is refreshed
            // in OnEditorStateChanged.
            clearLoadsCommand = new DelegateCommand(SetLoads, CanExecuteClear);
            this.linearLoadContext = linearLoadContext;
        }

        public ILinearLoadValidatable LinearLoadContext => linearLoadContext;

        public DelegateCommand ClearLoadsCommand => clearLoadsCommand;

        public WallRenderOptions ViewportRenderOptions => (Services.Viewports.ActiveViewport as IModelEditorViewport)?.EditorContext.RenderOptions;

        public void UnsubscribeEvents()
        {
            Services.LoadsContext.SelectedLoadCaseChanged -= OnSelectedLoadCaseChanged;
            LinearLoadContext.PropertyChanged -= OnLinearLoadContextPropertyChanged;
            LinearLoadContext.EditionCompleted -= OnEditionCompleted;
            LinearLoadContext.AssignedInvalidLoad -= Value_AssignedInvalidLoadToSelected;
            Project.ModelChanged -= OnProjectModelChanged;
            Services.MessageBus.DefinitionsChanged -= OnDefinitionsChanged;
            IsActive = false;
        }

        public void SubscribeEvents()
        {
            // Detaching first keeps repeated calls, such as one per RefreshEditor, from stacking
            // duplicate handlers.
            UnsubscribeEvents();
            Services.LoadsContext.SelectedLoadCaseChanged += (OnSelectedLoadCaseChanged);
            LinearLoadContext.PropertyChanged += (OnLinearLoadContextPropertyChanged);
            LinearLoadContext.EditionCompleted += (OnEditionCompleted);
            LinearLoadContext.AssignedInvalidLoad += (Value_AssignedInvalidLoadToSelected);
            Project.ModelChanged += (OnProjectModelChanged);
            Services.MessageBus.DefinitionsChanged += (OnDefinitionsChanged);
            IsActive = true;
            OnEditorStateChanged();
            // If the context already holds an invalid value when the editor is activated, the
            // panel's pending edit is cancelled before the refresh.
            if (!LinearLoadContext.IsValid)
                Services.MouseAndKeyboard.CancelEdition(editorForOperationToCancel, true);

            LinearLoadContext.RefreshOnUiThread();
            RaisePropertyChanged("ViewportRenderOptions");
        }

        public void AssignLoads(IList<LinearObjectModel> loads)
        {
            // Replaces the context's selection, then refreshes state so Clear's availability
            // follows the new selection.
            LinearLoadContext.UpdateSelection(loads, false, true);
            OnEditorStateChanged();
        }

        protected override void OnEditorStateChanged()
        {
            base.OnEditorStateChanged();
            ClearLoadsCommand.InvalidateCanExecute();
        }

        internal void OnLoadCaseStateChanged(object sender, EventArgs e)
        {
            OnEditorStateChanged();
        }

        private void OnLinearLoadContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnEditorStateChanged();
        }

        private void ReDrawMomentRelatedViews()
        {
            // Both renders run inside one render scope, and editor state is refreshed after that
            // scope is disposed.
            using (Services.Renderer.BeginRenderScope())
            {
                this.Services.Renderer.LinearLoadsRenderer.Render();
                this.Services.Renderer.DrawAll();
            }
            OnEditorStateChanged();
        }

        private void Value_AssignedInvalidLoadToSelected(object sender, EventArgs e)
        {
            // Further invalid-load events that arrive while a dialog is pending are dropped until
            // ShowInvalidLoadValue resets the flag.
            if (this.cancelWithDelay)
                return;
            this.cancelWithDelay = true;
            LinearLoadContext.DisableKeyboardEvents = true;
            // Deferred with BeginInvoke, so the dialog opens after the current event handler has
            // returned rather than inside it.
            LayoutHelper.BeginInvokeOnApplicationThread(ShowInvalidLoadValue);
        }

        private void OnEditionCompleted(object sender, EventArgs e)
        {
            ReDrawMomentRelatedViews();
        }

        private void OnSelectedLoadCaseChanged(object sender, LoadCaseChangedEventArgs e)
        {
            OnEditorStateChanged();
        }

        private void OnDefinitionsChanged(object sender, EventArgs e)
        {
            OnEditorStateChanged();
        }

        private void OnProjectModelChanged(object sender, ModelChangedEventArgs e)
        {
            OnEditorStateChanged();
        }

        private void ClearLoads()
        {
            try
            {
                // An empty selection means no undo entry, no snapping update and no redraw.
                if (!LinearLoadContext.CurrentSelection.Any<LinearObjectModel>())
                    return;

                // The removal runs through RunUndoableAction so it can be undone as one action.
                Services.Editor.RunUndoableAction(ClearSelectedLoads);
                if (Services.Viewports.ActiveViewport is IModelEditorViewport activeViewport)
                    activeViewport.EditorContext.SnappingCache.UpdateFromModelArgs(activeViewport.EditorContext.ProjectContext);

                ReDrawMomentRelatedViews();
            }
            catch (Exception ex)
            {
                // Any failure is reported through the error handler instead of escaping from the
                // command.
                Services.ErrorsHandler.HandleUnexpectedException(StringExtensions.WithEllipsis(Strings.StringAnUnknownErrorOccrued), ex, null);
            }
        }

        private bool ClearSelectedLoads()
        {
            // Returns true if at least one selected object had a load removed for the selected
            // case; the context's values are cleared either way.
            bool cleared = false;
            foreach (LinearObjectModel selector in LinearLoadContext.CurrentSelection)
            {
                if (selector.LinearObjectAssignments.RemoveUniformLineLoad(Services.LoadsContext.SelectedLoadCase?.Case))
                    cleared = true;
            }
            LinearLoadContext.ClearLoadsValues(true);

            return cleared;
        }

        private bool CanExecuteClear(object obj)
        {
            // Outside select mode Clear is always enabled; in select mode it needs a loaded model
            // and a selected load case.
            return !IsInSelectMode || Project.Model != null && this.Services.LoadsContext.SelectedLoadCase != null;
        }

        private void SetLoads(object obj)
        {
            // In select mode Clear removes stored loads; otherwise it only cancels an invalid
            // pending edit and empties the typed values.
            if (IsInSelectMode)
                ClearLoads();
            else
            {
                if (!LinearLoadContext.IsValid)
                    Services.MouseAndKeyboard.CancelEdition(editorForOperationToCancel, true);
                LinearLoadContext.ClearLoadsValues(true);
            }
        }

        private void ShowInvalidLoadValue()
        {
            Services.DialogService.Show(Services.DialogService.ActiveWindow, "Invalid load value", Services.ApplicationInfo.ApplicationName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            // Reset only after Show returns, which re-enables keyboard input and allows the next
            // invalid-load notification.
            this.cancelWithDelay = false;
            LinearLoadContext.DisableKeyboardEvents = false;
        }
    }
}
