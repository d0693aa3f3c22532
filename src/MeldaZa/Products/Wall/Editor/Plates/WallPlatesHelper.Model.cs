/*
 * Builds rectangle corners from two opposite points and adds a plate shape to the wall model with
 * its assignments filled in.
 */
using System;
using System.Linq;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using Point3D = devDept.Geometry.Point3D;
using ShapeType = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.ShapeType;

namespace MeldaZa.Products.Wall.Editor.Plates
{
    /// <summary>
    /// The plate operations on the model alone, used by the plate tools.
    /// </summary>
    internal static partial class WallPlatesHelper
    {
        /// <summary>
        /// Corners are returned top-left, bottom-left, bottom-right, top-right with Y up, plus
        /// top-left again when closed; for (3,1) and (0,2) that is (0,2), (0,1), (3,1), (3,2).
        /// </summary>
        public static Point3D[] GetRectangleCorners(Point3D p1, Point3D p2, bool shouldClosed)
        {
            Point3D point1 = new Point3D(Math.Min(p1.X, p2.X), Math.Max(p1.Y, p2.Y));
            Point3D point2 = new Point3D(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y));
            Point3D point3 = new Point3D(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));
            Point3D point4 = new Point3D(Math.Max(p1.X, p2.X), Math.Min(p1.Y, p2.Y));
            return shouldClosed
                ? new[] {point1, point2, point4, point3, point1}
                : new[] {point1, point2, point4, point3};
        }

        public static void AddPlateShape(WallModel wallModel, ShapeModel shapeModel, PlateDefinitionModel plateDefinition,
            ShapeType shapeType)
        {
            shapeModel.Assignments.PlateDefinition = plateDefinition;
            shapeModel.Assignments.PlateType = shapeType;
            // Each shape takes the next plate id; only solid plates also take a drawing order.
            shapeModel.Assignments.PlateId = wallModel.GetNextPlateId();
            if (shapeType == ShapeType.Solid)
            {
                shapeModel.Assignments.Order = wallModel.GetNextPlateOrder();
            }

            // Definitions are matched by label: an unknown label is added to the model and the
            // lookups rebuilt, while a known one is not added again.
            if (plateDefinition != null &&
                !wallModel.PlateDefinitions.Any(definition => string.Equals(definition.Label, plateDefinition.Label)))
            {
                wallModel.PlateDefinitions.Add(plateDefinition);
                wallModel.Definitions.RebuildAllLookups();
            }

            wallModel.Shapes.Add(shapeModel);
        }
    }
}
