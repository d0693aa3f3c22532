/*
 * Backs the project display options view. It holds a popup view model built for the project scope
 * and follows the active viewport. EditorContext and ViewportRenderOptions are never cached: each
 * read goes to the viewport service's current editor or viewport. Setting EditorContext, from the
 * viewport-change handler or from SyncEditorContext, only raises change notifications, so bound
 * views re-read both properties.
 */
using System;
using System.ComponentModel;
using App.Diagrams;
using Panels;
using EditorServices;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.Viewports.API;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace ProjectScope
{
    internal sealed class ProjectDisplayOptionsViewModel : ViewModel2<IProjectDisplayOptionsView>, INotifyPropertyChanged, IViewHost<IProjectDisplayOptionsView>, IDisplayOptions
    {
        private readonly DisplayOptionsPopupViewModel displayOptionsViewModel;
        
        #region Constructor

        public ProjectDisplayOptionsViewModel(Lazy<IProjectDisplayOptionsView> view, IServiceContainer services, DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory) : base(view, services)
        {
            // The factory is used once, here, so a null factory fails at construction rather than
            // at the first display options request.
            if (displayOptionsViewModelFactory == null) {
                throw new ArgumentNullException(nameof(displayOptionsViewModelFactory));
            }

            displayOptionsViewModel = displayOptionsViewModelFactory.Create(ScopeType.Project);
            // Subscribing here keeps EditorContext notifications in step with viewport switches
            // for as long as this instance exists.
            Services.Viewports.ActiveViewportChanged += Viewports_ActiveViewportChanged;
        }
        #endregion

        public DisplayOptionsPopupViewModel DisplayOptionsViewModel
        {
            get {
                return displayOptionsViewModel;
            }
        }

        public App.Diagrams.EditorContext2 EditorContext
        {
            get {
                // Null-conditional chain: yields null when there is no viewport service or no
                // active editor.
                return Services.Viewports?.ActiveEditor?.EditorContext;
            }
            set {
                RaisePropertyChanged(nameof(EditorContext));
                // Notifies the properties wrapping EditorContext, since EditorContext is only an intermediate
                // hence the setter raising events
                RaisePropertyChanged(nameof(ViewportRenderOptions));
            }
        }

        #region Wrappers
        public WallRenderOptions ViewportRenderOptions
        {
            get {
                // Null whenever the active viewport is not an IModelEditorViewport or has no
                // editor context.
                return (Services.Viewports.ActiveViewport as IModelEditorViewport)?.EditorContext?.RenderOptions;
            }
        }
        #endregion

        /// <summary>
        /// Forces a refresh of bindings; when the active viewport is not a model editor viewport no
        /// notification is raised.
        /// </summary>
        public void SyncEditorContext()
        {
            if (Services.Viewports.ActiveViewport is IModelEditorViewport modelEditorViewport) {
                EditorContext = modelEditorViewport.EditorContext;
            }
        }

        private void Viewports_ActiveViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            // A new viewport that is not a model editor viewport still triggers notifications,
            // with bindings then reading null values.
            EditorContext = (e.NewViewport as IModelEditorViewport)?.EditorContext;
        }
    }
}
