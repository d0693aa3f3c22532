using EditorContracts;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers GridEditorPanel under.
    /// </summary>
    internal interface GridScope : IEditorScope
    {
        void ExecuteCommand(GridLinesEditorViewModels.GridLineAction settings);

        bool CanExecuteCommand(GridLinesEditorViewModels.GridLineAction settings);

        void SwitchToolDockingState(FloatingToolDockingState dockingState);

        bool CanSwitchToolDockingState(FloatingToolDockingState dockingState);
    }

    /// <summary>
    /// Whether a tool window floats over the viewports or is docked in the main window.
    /// </summary>
    internal enum FloatingToolDockingState
    {
        Floating,
        Docked
    }
}
