using EditorContracts;
using MeldaZa.Products.Wall.Editor.API;

namespace Wall.Editor.MoveTool
{
    /// <summary>
    /// The contract the program registers SelectionCommandsViewModel under.
    /// </summary>
    internal interface ISelectionCommands
    {
        event System.EventHandler<ToolActivatedEventArgs> ToolActivated;

        App.Diagrams.ToolWrapper SelectWrapper { get; }

        App.Diagrams.ToolWrapper MoveWrapper { get; }

        App.Diagrams.ToolWrapper MirrorWrapper { get; }

        App.Diagrams.ToolWrapper CopyWrapper { get; }

        App.Diagrams.ToolWrapper OffsetWrapper { get; }

        App.Diagrams.ToolWrapper MergeWrapper { get; }

        App.Diagrams.ToolWrapper SplitWrapper { get; }

        App.Diagrams.ToolWrapper AlignVerticallyWrapper { get; }

        App.Diagrams.ToolWrapper AlignHorizontallyWrapper { get; }

        App.Diagrams.ToolWrapper DeleteWrapper { get; }

        Telerik.Windows.Controls.DelegateCommand DeleteCommand { get; }

        Telerik.Windows.Controls.DelegateCommand ActivateSelectionToolCommand { get; }

        void ActivateTool(App.Diagrams.ToolWrapper tool);

        void OnActivated();

        void OnDeactivated();
    }

    /// <summary>
    /// The contract the program registers MoveObjectsTool under.
    /// </summary>
    internal interface MoveModelTool : IChildWallEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers MoveTool2 under.
    /// </summary>
    internal interface ModelCopyTool : IChildWallEditorTool
    {
        bool CopyObjects(devDept.Geometry.Point3D origin, devDept.Geometry.Point3D target, System.Collections.Generic.List<MeldaZa.Products.Wall.Model.Entities.NodeModel> nodes, System.Collections.Generic.List<MeldaZa.Products.Wall.Model.Entities.LinearObjectModel> linearObjects, System.Collections.Generic.List<MeldaZa.Products.Wall.Model.Entities.ShapeModel> slabs, bool fromDynamicInput);
    }

    /// <summary>
    /// The contract the program registers VerticalAlignmentTool under.
    /// </summary>
    internal interface SolidTool : IChildWallEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers HorizontalAlignmentTool under.
    /// </summary>
    internal interface HorizontalNodesAlignmentTool : IChildWallEditorTool
    {
    }

    /// <summary>
    /// The contract of the tool that measures the distance between two points.
    /// </summary>
    internal interface MeasureTool : IEditorTool
    {
    }
}
