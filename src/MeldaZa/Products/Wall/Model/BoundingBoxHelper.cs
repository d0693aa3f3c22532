/*
 * Computes 2D bounding boxes for wall content. Union merges two existing boxes by taking the
 * smaller minimum and the larger maximum on each axis. ComputeBounds gathers every node location,
 * every linear object start and end point, and every shape point into one list, then builds a box
 * from that list. When there are no points at all, it returns a default-constructed box instead.
 */
namespace MeldaZa.Products.Wall.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.CoreAssets.Infrastructure.Data;
    using MeldaZa.Products.Wall.Model.Entities;

    internal static class BoundingBoxHelper
    {
        public static BoundingBoxData Union(BoundingBoxData bbA, BoundingBoxData bbB)
        {
            if (bbA is null)
                throw new System.ArgumentNullException(nameof(bbA));

            if (bbB is null)
                throw new System.ArgumentNullException(nameof(bbB));

            // Example: A spans X 0..5 and B spans X 2..8, giving 0..8; on a tie the ternary takes
            // bbB's value, which is equal anyway.
            double xMin = (bbA.MinX < bbB.MinX) ? bbA.MinX : bbB.MinX;
            double xMax = (bbA.MaxX > bbB.MaxX) ? bbA.MaxX : bbB.MaxX;
            double yMax = (bbA.MaxY > bbB.MaxY) ? bbA.MaxY : bbB.MaxY;
            double yMin = (bbA.MinY < bbB.MinY) ? bbA.MinY : bbB.MinY;

            // The constructor takes both X bounds before both Y bounds, which is not the order the
            // values are computed in above.
            return new BoundingBoxData(xMin, xMax, yMin, yMax);
        }

        public static BoundingBoxData ComputeBounds(
            IEnumerable<NodeModel> nodes,
            IEnumerable<LinearObjectModel> linearObjects,
            IEnumerable<ShapeModel> shapes)
        {
            List<Point> allPoints = CollectAllPoints(nodes, linearObjects, shapes);

            // With no nodes, linear objects or shapes there are no points, so a default box is
            // returned instead of passing an empty list to the point-based constructor.
            if (allPoints.Count <= 0)
            {
                return new BoundingBoxData();
            }

            return new BoundingBoxData(allPoints);
        }

        private static List<Point> CollectAllPoints(IEnumerable<NodeModel> nodes, IEnumerable<LinearObjectModel> linearObjects, IEnumerable<ShapeModel> shapes)
        {
            IEnumerable<Point> nodePoints = CollectNodePoints(nodes);

            IEnumerable<Point> shapePoints = shapes.SelectMany(sh => sh.CollectPoints());

            // Materialized because the sequence is enumerated twice below, once for start points
            // and once for end points.
            List<LinearObjectModel> linearObjPoints = linearObjects.ToList();

            return nodePoints
                .Concat(linearObjPoints.Select(linear => linear.StartPoint))
                .Concat(linearObjPoints.Select(linear => linear.EndPoint))
                .Concat(shapePoints)
                .ToList();
        }

        private static IEnumerable<Point> CollectNodePoints(IEnumerable<NodeModel> nodes)
        {
            // Copies only X and Y of each node location into a new Point.
            return nodes.Select(node => new Point(node.Location.X, node.Location.Y));
        }
    }
}
