/*
 * Lists the DXF entity names the reader tells apart; NotSupported is member zero, so it is also
 * the enum's default value, and every other member names a known entity.
 */
namespace DxfImport
{
    /// <summary>
    /// The DXF entity names the reader recognises; NotSupported for any other name.
    /// </summary>
    internal enum EntityKind
    {
        NotSupported,
        Polyline,
        Arc,
        Circle,
        Line,
        Spline,
        XLine,
        Ray,
        Dimension,
        Ellipse,
        Insert,
        Vertex,
        Text,
        Solid3D,
        AcadProxyEntity,
        ArcAlignedText,
        AttributeDefinition,
        Attribute,
        Body,
        Hatch,
        Image,
        Leader,
        LwPolyline,
        MLine,
        MText,
        OleFrame,
        Point,
        Region,
        Rtext,
        Seqend,
        Shape,
        Solid,
        /// <summary>
        /// The leading underscore is there because a C# identifier cannot begin with a digit.
        /// </summary>
        _3DFace,
        Tolerance,
        Trace,
        Viewport,
        Wipeout
    }
}
