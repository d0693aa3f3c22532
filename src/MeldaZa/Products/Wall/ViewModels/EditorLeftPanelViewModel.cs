/*
 * Shows the panel view of the scopes manager's active scope in the main window's left panel. The
 * constructor subscribes to the manager's property changes, and each ActiveScope change raises
 * change notices for both ActivePanel and IsContentVisible.
 */
using System;
using System.ComponentModel;
using EditorContracts;
using Panels;
using EditorServices;
using ShellContracts;

namespace MeldaZa.Products.Wall.ViewModels
{
    /// <summary>
    /// Shows the panel of the active editor scope and tells when there is one.
    /// </summary>
    internal sealed class EditorLeftPanelViewModel : ViewModel2<IEditorView>, IEditorLeftPanel
    {
        private readonly IScopesManager scopesManager;

        public EditorLeftPanelViewModel(Lazy<IEditorView> view, IServiceContainer services, IScopesManager scopesManager)
            : base(view, services)
        {
            this.scopesManager = scopesManager;
            ((INotifyPropertyChanged)scopesManager).PropertyChanged += OnScopesManagerPropertyChanged;
        }

        /// <summary>
        /// Null when there is no active scope or the active scope has no panel view.
        /// </summary>
        public object ActivePanel => scopesManager.ActiveScope?.PanelView;

        public bool IsContentVisible => ActivePanel != null;

        private void OnScopesManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IScopesManager.ActiveScope))
            {
                // IsContentVisible is derived from ActivePanel, so both are raised together.
                RaisePropertyChanged(nameof(ActivePanel));
                RaisePropertyChanged(nameof(IsContentVisible));
            }
        }
    }
}
