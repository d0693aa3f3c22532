/*
 * Backs the select scope's display options panel. It creates a display options popup view model
 * for the Select scope and exposes the active editor's context and render options for binding.
 * Both properties are read live from the viewport manager. Assigning EditorContext stores nothing
 * and only raises change notifications so bindings re-read both values. That assignment happens
 * when the active viewport changes and when the scope is activated, through RefreshEditorContext.
 */
using System;
using System.ComponentModel;
using App.Diagrams;
using Panels;
using EditorServices;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Viewports.API;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace SelectScopeViewModels
{
    internal sealed class SelectScopeDisplayOptionsViewModel : ViewModel2<ISelectScopeDisplayOptionsViewHost>,
        INotifyPropertyChanged, IViewHost<ISelectScopeDisplayOptionsViewHost>, ISelectScopeDisplayOptions
    {
        private readonly DisplayOptionsPopupViewModel _displayOptionsViewModel;
        public SelectScopeDisplayOptionsViewModel(Lazy<ISelectScopeDisplayOptionsViewHost> view,
            IServiceContainer services,
            DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory):base(view,services)
        {
            // The factory is needed at once to build the popup view model, so a missing one fails
            // at construction rather than later.
            if (displayOptionsViewModelFactory == null)
            {
                throw new ArgumentNullException(nameof(displayOptionsViewModelFactory));
            }

            _displayOptionsViewModel = displayOptionsViewModelFactory.Create(MeldaZa.Products.Wall.ViewModels.DisplayOptions.ScopeType.Select);
            // Follows viewport switches so the bound context and render options track whichever
            // viewport becomes active.
            Services.Viewports.ActiveViewportChanged += HandleActiveViewportChanged;
        }

        public DisplayOptionsPopupViewModel DisplayOptionsViewModel => _displayOptionsViewModel;

        public App.Diagrams.EditorContext2 EditorContext
        {
            // Null when there is no viewport manager or no active editor.
            get => Services.Viewports?.ActiveEditor?.EditorContext;
            // The assigned value is ignored; the getter always reads the active editor, so this
            // setter exists only to raise notifications for both bound properties.
            set
            {
                RaisePropertyChanged(nameof(EditorContext));
                RaisePropertyChanged(nameof(ViewportRenderOptions));
            }
        }

        public WallRenderOptions ViewportRenderOptions
        {
            // Null when the active viewport is not an IModelEditorViewport or it has no editor
            // context.
            get => ((Services.Viewports.ActiveViewport as IModelEditorViewport))?.EditorContext?.RenderOptions;
        }

        /// <summary>
        /// On the select scope's activation the bindings follow the active editor again.
        /// </summary>
        public void OnActivated()
        {
            RefreshEditorContext();
        }

        public void RefreshEditorContext()
        {
            // Only a model editor viewport triggers notifications here; for any other viewport the
            // bindings keep their current values.
            if (Services.Viewports.ActiveViewport is IModelEditorViewport activeViewport)
            {
                EditorContext = activeViewport.EditorContext;
            }
        }

        private void HandleActiveViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            // A new viewport that is not a model editor assigns null, which still raises both
            // notifications because the setter ignores the value.
            EditorContext = (e.NewViewport as IModelEditorViewport)?.EditorContext;
        }
    }
}
