using jo;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers GridEditorPanel under.
    /// </summary>
    internal interface GridScope : IEditorScope
    {
        void ExecuteCommand(GridLinesEditorViewModels.GridLineAction settings);

        bool CanExecuteCommand(GridLinesEditorViewModels.GridLineAction settings);
    }
}
