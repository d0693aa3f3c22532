/*
 * Connects the uniform area load popup view to the shared load settings and to the display options
 * for the uniform-area-load scope. The constructor subscribes to undo-manager and project-model
 * changes, and creates the display options popup model. Once the view is initialized, a
 * UniformAreaLoadViewModel is built around the view and the settings. ILinearLoadsViewModel.Reset
 * detaches that editor, and SetDataContext re-attaches it and reapplies the scope's render
 * options. Load selection changes and undo-manager property changes re-run OnViewReady, while a
 * newly opened model clears the selection and resets the entered loads.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.Viewports;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.Windows.Controls;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Viewports.API;
using App.Diagrams;
using EditorSupport;
using Panels;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace App.AreaLoadEditing
{
    internal sealed class UniformAreaLoadPropertiesViewModel : ViewModel2<IAssignUniformAreaLoadPopup>, INotifyPropertyChanged, IViewHost<IAssignUniformAreaLoadPopup>, IAreaLoadPanel, ILinearLoadsViewModel
    {
        private UniformAreaLoadViewModel propertiesEditor;
        private readonly UniformAreaLoadSettings _uniformAreaLoadContext;
        private readonly DisplayOptionsPopupViewModel _displayOptionsPopupViewModel;

        public UniformAreaLoadPropertiesViewModel(
            Lazy<IAssignUniformAreaLoadPopup> view,
            EditorServices.IServiceContainer services,
            UniformAreaLoadSettings pointLoadContext,
            DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory)
            : base(view, services)
        {
            // Both factory and settings are required, so a null argument fails at construction
            // instead of on first use.
            if (displayOptionsViewModelFactory == null)
            {
                throw new ArgumentNullException(nameof(displayOptionsViewModelFactory));
            }

            _uniformAreaLoadContext = pointLoadContext ?? throw new ArgumentNullException(nameof(pointLoadContext));

            // These subscriptions are taken in the constructor and are not removed in the code
            // shown.
            UndoManager.PropertyChanged += UndoManager_PropertyChanged;
            Project.ModelChanged += OnProjectModelChanged;

            // The display options popup is scoped to uniform area loads, which matches the scope
            // passed to ApplyScopeOptions below.
            _displayOptionsPopupViewModel = displayOptionsViewModelFactory.Create(ScopeType.UniformAreaLoads);
        }

        public UniformAreaLoadSettings UniformAreaLoadContext => _uniformAreaLoadContext;
        public DisplayOptionsPopupViewModel DisplayOptionsPopup => _displayOptionsPopupViewModel;

        public UniformAreaLoadViewModel PropertiesEditor
        {
            get { return propertiesEditor; }
            set
            {
                if (propertiesEditor != value)
                {
                    propertiesEditor = value;
                    RaisePropertyChanged(nameof(PropertiesEditor));
                }
            }
        }

        /// <summary>
        /// Reset only detaches the properties editor; it leaves the entered values alone.
        /// </summary>
        void ILinearLoadsViewModel.Reset() => ApplyProperties();

        void ILinearLoadsViewModel.SetDataContext() => ApplyDisplayOptions();

        public void ApplyProperties()
        {
            PropertiesEditor?.Detach();
        }

        public void ApplyDisplayOptions()
        {
            EnsureViewCreated();
            RefreshAllProperties();
            // Attach is called without a null check, so PropertiesEditor must already be set,
            // which happens in OnViewInitialized.
            PropertiesEditor.Attach();

            var viewport = Services.Viewports.ActiveViewport as IModelEditorViewport;
            // Render options are applied only when the active viewport is a model editor viewport;
            // with any other viewport the step is skipped.
            if (viewport != null)
            {
                DisplayOptionApplier.ApplyScopeOptions(viewport.EditorContext.RenderOptions, Services.Renderer, ScopeType.UniformAreaLoads, true);
            }
        }

        protected override void OnViewInitialized(IAssignUniformAreaLoadPopup view)
        {
            base.OnViewInitialized(view);

            // The editor model shares the same settings object as this view model, so both read
            // and write the same load values.
            PropertiesEditor = new UniformAreaLoadViewModel(Services, UniformAreaLoadContext, view);

            view.BindingValidationOccurred += ViewOnBindingValidationOccurred;
            view.LoadsSelectionChanged += OnPointLoadsSelectionChanged;
        }

        /// <summary>
        /// Called when the model changes - that is either a new model just opened or undo redo actions
        /// </summary>
        private void OnProjectModelChanged(object sender, ModelChangedEventArgs args)
        {
            // Undo and redo leave selection and values untouched; only a newly loaded model clears
            // the selection, restores replace mode and zeroes the entered loads through the
            // setters.
            if (!args.IsUndoRedo)
            {
                ((AreaLoadEditorContext)UniformAreaLoadContext).UpdateSelection(new List<ShapeModel>(), false, true);
                UniformAreaLoadContext.ReplaceExistingLoad = true;
                ((AreaLoadEditorContext)UniformAreaLoadContext).ResetConfiguration(false);
            }
        }

        private void OnPointLoadsSelectionChanged(object sender, EventArgs eventArgs)
        {
            OnViewReady();
        }

        private void UndoManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnViewReady();
        }

        private void ViewOnBindingValidationOccurred(object sender,
            System.Windows.Controls.ValidationErrorEventArgs e)
        {
            HandleBindingValidationError(e);
        }
    }
}
