using EditorSupport;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using EditorServices;
using WallInfrastructure;

namespace App.Diagrams
{
    /// <summary>
    /// Base of the property editors shown in the editor panels (nodes, plates, restraints, loads):
    /// the editor services, the loaded project, the active and select-mode flags, and the errors of
    /// the edited values.
    /// </summary>
    internal abstract class EditorViewModelBase : NotifyPropertyChangedObjectWithValidation
    {
        private bool isInSelectMode;

        protected EditorViewModelBase(IServiceContainer services)
        {
            Services = services;
        }

        protected EditorViewModelBase(IServiceContainer services, IPanelView view)
            : this(services)
        {
            View = view;
        }

        public IServiceContainer Services { get; }

        /// <summary>
        /// The panel view the editor belongs to (null when none was given).
        /// </summary>
        public IPanelView View { get; }

        public IWallProjectContext Project => Services.ProjectContext;

        protected IUndoManager UndoManager => Services.UndoManager;

        /// <summary>
        /// True while the editor's panel is shown and listens to the editor events.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// True when the editor works on the selected objects (select scope) rather than on the
        /// values for new objects; a change resets the show-definition flags.
        /// </summary>
        public bool IsInSelectMode
        {
            get => isInSelectMode;
            set
            {
                if (isInSelectMode != value)
                {
                    isInSelectMode = value;
                    ResetShowDefinitionFlags();
                    RaisePropertyChanged(nameof(IsInSelectMode));
                }
            }
        }

        /// <summary>
        /// Publishes the state after a select-mode change: every property may have changed.
        /// </summary>
        protected virtual void ResetShowDefinitionFlags()
        {
            RefreshAllProperties();
        }

        /// <summary>
        /// Re-evaluates the derived editors' command availability; nothing to do here.
        /// </summary>
        protected virtual void InvalidateCommands()
        {
        }

        protected virtual void RefreshState()
        {
            InvalidateCommands();
        }

        protected virtual void OnEditorStateChanged()
        {
            InvalidateCommands();
        }

        protected virtual void RefreshCanExecute()
        {
            InvalidateCommands();
        }

        protected virtual void RefreshCommandStates()
        {
            InvalidateCommands();
        }
    }
}
