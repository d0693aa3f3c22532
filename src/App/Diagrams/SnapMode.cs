using System;

namespace App.Diagrams
{
    /// <summary>
    /// Categories of snap targets a tool asks for. The single flags are what
    /// WallSnappingProvider gates on; the named combinations are the presets the tools pass.
    /// </summary>
    [Flags]
    public enum SnapMode
    {
        None = 0,
        SnappingGrid = 1,
        StructuralGridIntersections = 2,
        Temporary = 4,
        DrawingGrid = 8,
        Intersection = 16,
        Objects = 32,
        Centroid = 64,
        ExtendedLines = 128,
        Boundary = 256,
        StiffenersPoints = 512,
        EndPoint = 1024,
        EntityLines = 2048,
        ProjectPoints = 4096,
        Distance = 8192,
        Zoom = 16384,

        /// <summary>
        /// Every check passes without consulting settings, visibility or the collector.
        /// </summary>
        All = 32768,

        /// <summary>
        /// Every category the user can toggle in the snapping settings.
        /// </summary>
        Default = SnappingGrid | StructuralGridIntersections | DrawingGrid | Intersection | Objects | Centroid | ExtendedLines,
        AllWithObjectSnap = Default | Boundary | StiffenersPoints,
        GhostDraw = SnappingGrid | StructuralGridIntersections | DrawingGrid | Intersection | ExtendedLines,
        NodePlacement = Default | StiffenersPoints,
        GridLinePlacement = SnappingGrid | StructuralGridIntersections | DrawingGrid | Objects | EndPoint,
        SnapSelectPoint = Objects | Intersection | Centroid | StructuralGridIntersections | EndPoint,
        AtEndPointOrMidPointOrIntersection = EndPoint | Objects | Intersection,
        AtEndPointOrMidPointOrIntersectionOrNearest = AtEndPointOrMidPointOrIntersection | Boundary,
        Ex_GridDenoterToolClickSnaps = SnappingGrid | StructuralGridIntersections | DrawingGrid,
    }
}
