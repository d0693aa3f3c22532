using App.Diagrams;
using EditorContracts;
using Telerik.Windows.Controls;

namespace App.GridLines
{
    /// <summary>
    /// The contract the program registers GridLineRibbonViewModel under: the grid line toolbar the
    /// grid editors work with.
    /// </summary>
    internal interface IGridLineRibbonViewModel : IActivatableTool
    {
        bool IsInSelectMode { get; }

        ToolWrapper AddVerticalWrapper { get; }

        ToolWrapper MoveWrapper { get; }

        ToolWrapper DeleteWrapper { get; }

        ToolWrapper SelectWrapper { get; }

        DelegateCommand DeleteGridLineCommand { get; }

        void RestoreActiveTool();
    }

    /// <summary>
    /// The contract the program registers GridLinePlacementTool under.
    /// </summary>
    internal interface IGridLineTool : IEditorTool
    {
        bool Horizontal { get; set; }
    }
}
