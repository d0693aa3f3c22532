using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    /// <summary>
    /// Pairs a stored plate with the shape built from its polygons.
    /// </summary>
    public sealed class AnalyticalModelShapeData
    {
        public Plate Plate { get; set; }

        public ShapeData Geometry { get; set; }

        /// <summary>
        /// The plate that mesh elements covered by this shape belong to.
        /// </summary>
        public Plate ModelShape => Plate;
    }
}
