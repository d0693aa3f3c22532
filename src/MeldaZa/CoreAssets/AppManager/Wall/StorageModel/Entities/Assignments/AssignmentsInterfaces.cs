using System.Collections.Generic;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    /// <summary>
    /// What is assigned to a node: its support, its spring and its point loads.
    /// </summary>
    public interface INodeAssignments
    {
        string SpringLabel { get; }

        string SupportLabel { get; }

        IList<IPointLoadAssignment> PointLoads { get; }
    }

    /// <summary>
    /// What is assigned to a linear object: its support or stiffener and its line loads.
    /// </summary>
    public interface ILinearObjectAssignments
    {
        int Id { get; }

        string SupportLabel { get; }

        string StiffenerLabel { get; }

        IReadOnlyList<IUniformLineLoadAssignment> UniformLineLoads { get; }
    }

    /// <summary>
    /// What is assigned to a plate: its kind, definition, draw order and area loads.
    /// </summary>
    public interface IPlateAssignments
    {
        ShapeType PlateType { get; }

        int PlateId { get; }

        int Order { get; }

        string PlateLabel { get; }

        IReadOnlyList<IUniformAreaLoadAssignment> UniformAreaLoadAssignments { get; }

        IReadOnlyList<ILinearAreaLoadAssignment> LinearAreaLoadAssignments { get; }
    }
}
