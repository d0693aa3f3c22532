using MeldaZa.CoreAssets.Geometry.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry
{
    /// <summary>
    /// Creates the shape geometry type a caller works with, for a given shape.
    /// </summary>
    public interface IShapeGeometryFactory<out TShapeGeometry> where TShapeGeometry : ShapeGeometryCore
    {
        TShapeGeometry Create(ShapeData shape);
    }
}
