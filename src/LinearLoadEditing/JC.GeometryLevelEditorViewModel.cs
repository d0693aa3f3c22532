/*
 * Hosts the linear-load panel. The constructor checks its dependencies, hooks undo-manager and
 * project model-change events, and builds a display-options popup for the LinearLoads scope. When
 * the view is initialized, a LinearLoadPropertiesEditor is created around it and wired to the
 * view's load-case, selection and validation events. RefreshEditor and DeactivateEditor subscribe
 * and unsubscribe that editor's events. Any model change that is not an undo or redo marks the
 * context to replace the existing load and clears its entered values.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using EditorSupport;
using Panels;
using EditorServices;
using MeldaZa.Products.Wall.Viewports.API;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace LinearLoadEditing
{
    internal sealed class LinearLoadsViewModel : ViewModel2<LinearLoadsView>, INotifyPropertyChanged, IViewHost<LinearLoadsView>, ILinearLoadsViewModel, ILinearLoadPanel
    {
        private LinearLoadPropertiesEditor properties;
        private readonly ILinearLoadEditor linearLoadContext;

        public LinearLoadsViewModel(Lazy<LinearLoadsView> LevelViewFactory, IServiceContainer services, ILinearLoadEditor linearLoadContext, DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory)
        : base(LevelViewFactory, services)
        {
                // Both null checks run before the subscriptions below, so a missing dependency
                // fails construction before any UndoManager or Project handler is attached.
                var displayOptionsViewModelFactory1 = displayOptionsViewModelFactory ?? throw new ArgumentNullException("displayOptionsViewModelFactory");
                this.linearLoadContext = linearLoadContext ?? throw new ArgumentNullException("linearLoadContext");
                // Any UndoManager property change, such as one after an undo or redo, re-runs
                // OnViewReady.
                UndoManager.PropertyChanged += (OnUndoManagerPropertyChanged);
                this.Project.ModelChanged += new EventHandler<ModelChangedEventArgs>((propertyChanged));
            
            this.DisplayOptionsPopup = displayOptionsViewModelFactory1.Create(MeldaZa.Products.Wall.ViewModels.DisplayOptions.ScopeType.LinearLoads);
        }

        public ILinearLoadEditor LinearLoadContext => linearLoadContext;

        public DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }

        public LinearLoadPropertiesEditor PropertiesEditor
        {
            get => properties;
            set
            {
                // Notification is raised only when a different instance is assigned, so assigning
                // the same editor again does not rebind the view.
                if (properties == value)
                    return;
                properties = value;
                RaisePropertyChanged("PropertiesEditor");
            }
        }

        /// <summary>
        /// Reset only detaches the editor's event handlers; the editor instance and its view are
        /// kept for the next SetDataContext.
        /// </summary>
        void ILinearLoadsViewModel.Reset() => DeactivateEditor();

        void ILinearLoadsViewModel.SetDataContext() => RefreshEditor();

        public void DeactivateEditor()
        {
            // Null-conditional because deactivation can happen before OnViewInitialized has
            // assigned PropertiesEditor.
            PropertiesEditor?.UnsubscribeEvents();
        }

        public void RefreshEditor()
        {
            // The view must exist first, because PropertiesEditor is only assigned in
            // OnViewInitialized and would be null at SubscribeEvents otherwise.
            EnsureViewCreated();
            RefreshAllProperties();
            PropertiesEditor.SubscribeEvents();
            // LinearLoads display options are applied only when the active viewport is a model
            // editor viewport; other viewports keep their render options.
            if (this.Services.Viewports.ActiveViewport is IModelEditorViewport activeViewport)
                DisplayOptionApplier.ApplyScopeOptions(activeViewport.EditorContext.RenderOptions, Services.Renderer, MeldaZa.Products.Wall.ViewModels.DisplayOptions.ScopeType.LinearLoads, true);
        }

        protected override void OnViewInitialized(LinearLoadsView view)
        {
            base.OnViewInitialized(view);
            PropertiesEditor = new LinearLoadPropertiesEditor(Services, LinearLoadContext, view);
            // The same editor handler is attached to load-case enablement and to selection
            // changes, so either one refreshes editor state and the Clear command's CanExecute.
            view.LoadCasesIsEnabledChanged += new EventHandler(PropertiesEditor.OnLoadCaseStateChanged);
            view.BindingValidationOccurred += new EventHandler<ValidationErrorEventArgs>((ValidationErrorOccurred));
            view.LoadsSelectionChanged += (PropertiesEditor.OnLoadCaseStateChanged);
            // Attached after the editor's handler, so on a selection change the editor state is
            // refreshed before OnViewReady runs.
            view.LoadsSelectionChanged += (OnSelectionChanged);
        }

        private void propertyChanged(object sender, ModelChangedEventArgs e)
        {
            // Undo and redo are ignored; any other model edit sets ReplaceExistingLoad and clears
            // the entered values, passing false where the Clear command passes true.
            if (e.IsUndoRedo)
                return;
            LinearLoadContext.ReplaceExistingLoad = true;
            ((ILinearLoadValidatable)LinearLoadContext).ClearLoadsValues(false);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            OnViewReady();
        }

        private void OnUndoManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnViewReady();
        }

        private void ValidationErrorOccurred(object sender, ValidationErrorEventArgs e)
        {
            HandleBindingValidationError(e);
        }
    }
}
