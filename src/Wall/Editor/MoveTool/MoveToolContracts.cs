using jo;
using MeldaZa.Products.Wall.Editor.API;

namespace Wall.Editor.MoveTool
{
    /// <summary>
    /// The contract the program registers SelectionCommandsViewModel under.
    /// </summary>
    internal interface ISelectionCommands
    {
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
