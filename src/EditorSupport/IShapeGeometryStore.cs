/*
 * Stores ShapeGeometry objects for shape models. Shapes are added or removed singly or in batches,
 * and the batch add takes added and changed shapes as separate sequences. Geometries are read as a
 * read-only collection, per shape, or as an int-keyed dictionary.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.Products.Wall.Model.Entities;

namespace EditorSupport
{
    internal interface IShapeGeometryStore
    {
        IReadOnlyCollection<ShapeGeometry> Geometries { get; }

        Dictionary<int, ShapeGeometry> GetGeometryMap();

        void AddShape(ShapeModel shape);

        void RemoveShape(ShapeModel shape);

        void ClearGeometries();

        void RebuildGeometries();

        void AddShape(IEnumerable<ShapeModel> addedShapes, IEnumerable<ShapeModel> changedShapes);

        void RemoveShape(IEnumerable<ShapeModel> shapes);

        ShapeGeometry GetGeometry(ShapeModel shape);

        void Refresh();

        bool IsGeometryValid();

        void UpdateGeometries();
    }
}
