/*
 * Wall shape geometry built on ShapeGeometryCore that can carry analytical-model data, with a
 * shared factory so generic geometry code can create instances without knowing the concrete type.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry
{
    using Meshing;

    public sealed class ShapeGeometry : ShapeGeometryCore
    {
        public ShapeGeometry(ShapeData shape) : base(shape)
        {
        }

        public static IShapeGeometryFactory<ShapeGeometry> Factory { get; } = new ShapeGeometryFactory();

        /// <summary>
        /// Null until a caller sets it; the constructor does not fill it.
        /// </summary>
        AnalyticalModelShapeData analyticalShapeData;

        public AnalyticalModelShapeData AnalyticalShapeData
        {
            get { return analyticalShapeData; }
            set { analyticalShapeData = value; }
        }

        private sealed class ShapeGeometryFactory : IShapeGeometryFactory<ShapeGeometry>
        {
            public ShapeGeometry Create(ShapeData shape) => new ShapeGeometry(shape);
        }
    }
}
