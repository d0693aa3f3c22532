using EditorContracts;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;
using System;
using App.Diagrams;
using EditorSupport;
using WallInfrastructure;

namespace GridLinesEditorViewModels
{
    /// <summary>
    /// Editor scope for grid lines, linking the grid panel view model to a toolbar view that is
    /// created lazily.
    /// </summary>
    sealed class GridEditorPanel : EditorScope, IEditorScope, GridScope
    {
        private readonly Lazy<MeldaZa.Products.Wall.Editor.Grid.Tools.IGridEditorScopeToolbarView> toolBarView;
        private readonly ScopePanelViewModel gridPanelViewModel;
        #region Constructor

        public GridEditorPanel(IWallProjectContext connection, ScopePanelViewModel gridPanelViewModel, Lazy<MeldaZa.Products.Wall.Editor.Grid.Tools.IGridEditorScopeToolbarView> toolbar) : base(Strings.StringGrid, connection)
        {
            this.toolBarView = toolbar;
            this.gridPanelViewModel = gridPanelViewModel;
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public override IPanelViewModel PanelViewModel => gridPanelViewModel;
        /// <inheritdoc />
        public override IPanelView PanelView => gridPanelViewModel.View;
        /// <inheritdoc />
        public override bool IsPanelViewCreated => gridPanelViewModel.IsViewCreated;

        #endregion

        #region Methods

        /// <inheritdoc />
        public override IPanelView ToolBarView
        {
            get
            {
                // The data context is set only the first time the toolbar is created, so later
                // reads return the same instance.
                if (!toolBarView.IsValueCreated)
                {
                    MeldaZa.Products.Wall.Editor.Grid.Tools.IGridEditorScopeToolbarView toolbarView = toolBarView.Value;
                    toolbarView.DataContext = PanelViewModel;
                }
                return toolBarView.Value;
            }
        }


        /// <summary>
        /// Occurs before the editor is actually activated.
        /// </summary>
        /// <param name="parameters">The activation parameters.</param>
        public override void Activate(ScopeActivationParameters parameters)
        {
            // The base scope activates before the panel, and deactivates before it as well.
            base.Activate(parameters);
            PanelViewModel.OnActivated();
        }

        /// <summary>
        /// Occurs when the editor is deactivated.
        /// </summary>
        /// <param name="parameters">The activation parameters.</param>
        public override void Deactivate(ScopeActivationParameters parameters)
        {
            base.Deactivate(parameters);
            PanelViewModel.OnDeactivated();
        }


        #endregion

        #region Commands

        /// <summary>
        /// Executes the specified command on the grid panel.
        /// </summary>
        /// <param name="settings">The command.</param>
        public void ExecuteCommand(GridLineAction settings)
        {
            // Commands are passed straight to the grid panel view model.
            gridPanelViewModel.ExecuteGridLineAction(settings);
        }

        /// <summary>
        /// Determines whether the grid panel can execute the specified command.
        /// </summary>
        /// <param name="settings">The command.</param>
        public bool CanExecuteCommand(GridLineAction settings)
        {
            return gridPanelViewModel.IsGridLineActionEnabled(settings);
        }

        /// <summary>
        /// The grid editor is a docked panel of the main window with no floating window of its
        /// own, so there is no docking state to switch.
        /// </summary>
        public void SwitchToolDockingState(FloatingToolDockingState dockingState)
        {
        }

        public bool CanSwitchToolDockingState(FloatingToolDockingState dockingState) => false;
        #endregion

    }
}
