/*
 * Base class of shared helpers that subclasses use to build and reshape point geometry, where each
 * shape is a list of Point3D arrays with one array per polyline. Builders create shapes centred on
 * the origin: an elliptic arc and a diagonal cross. Scale, Translate and Rotate then change those
 * points in place, so callers must Clone first whenever the source arrays have to stay untouched.
 * The order of transforms matters, because scaling after translating also scales the offset.
 */
using devDept.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Geometry.Helpers;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities
{
    public abstract class EntityGeometryFactory
    {
        /// <summary>
        /// Lazy: Select runs again on each enumeration, so every pass yields fresh copies and edits
        /// made during one pass are not seen in the next. Materialise with ToList before
        /// transforming.
        /// </summary>
        protected IEnumerable<Point3D[]> Clone(IEnumerable<Point3D[]> points)
        {
            return points.Select(Clone);
        }

        protected Point3D[] Clone(Point3D[] points)
        {
            // Copies point by point into a new array of the same length, so the in-place
            // transforms below can change the copy without touching the caller's points.
            var newPoints = new Point3D[points.Length];
            for (var a = 0; a < points.Length; a++)
            {
                newPoints[a] = new Point3D(points[a].X, points[a].Y, points[a].Z);
            }

            return newPoints;
        }

        protected void Scale(IEnumerable<Point3D[]> points, double scaleX = 1, double scaleY = 1, double scaleZ = 1)
        {
            foreach (var p in points)
            {
                Scale(p, scaleX, scaleY, scaleZ);
            }
        }

        /// <summary>
        /// Mutates each Point3D object itself rather than the sequence, so every array or list
        /// sharing these points sees the change. For example, (2, 3, 0) with scaleX 2 becomes (4,
        /// 3, 0), and the defaults of 1 leave an axis unchanged.
        /// </summary>
        protected void Scale(IEnumerable<Point3D> points, double scaleX = 1, double scaleY = 1, double scaleZ = 1)
        {
            foreach (var p in points)
            {
                p.X = p.X * scaleX;
                p.Y = p.Y * scaleY;
                p.Z = p.Z * scaleZ;
            }
        }

        protected void Translate(IEnumerable<Point3D[]> points, double x, double y, double z)
        {
            foreach (var p in points)
            {
                Translate(p, x, y, z);
            }
        }

        /// <summary>
        /// Adds the same offset to every point in place; a point object listed twice is moved
        /// twice.
        /// </summary>
        protected void Translate(IEnumerable<Point3D> points, double x, double y, double z)
        {
            foreach (var p in points)
            {
                p.X = p.X + x;
                p.Y = p.Y + y;
                p.Z = p.Z + z;
            }
        }

        protected void Rotate(IEnumerable<Point3D[]> points, EntityGeometryAxis axis, double angleDeg)
        {
            foreach (var p in points)
            {
                Rotate(p, axis, angleDeg);
            }
        }

        protected void Rotate(Point3D[] points, EntityGeometryAxis axis, double angleDeg)
        {
            // Maps the axis enum to the matching unit vector; any other value falls through the
            // switch and leaves the points unrotated.
            switch (axis)
            {
                case EntityGeometryAxis.AxisX:
                    EyeshotGeometry.Rotate(points, devDept.Geometry.Vector3D.AxisX, angleDeg);
                    break;
                case EntityGeometryAxis.AxisY:
                    EyeshotGeometry.Rotate(points, devDept.Geometry.Vector3D.AxisY, angleDeg);
                    break;
                case EntityGeometryAxis.AxisZ:
                    EyeshotGeometry.Rotate(points, devDept.Geometry.Vector3D.AxisZ, angleDeg);
                    break;
            }
        }

        protected IEnumerable<Point3D> CreateCutCircle(double sizeX, double sizeY, double startDeg = 30, double angleDeg = 360, int segments = 20)
        {
            var list = new List<Point3D>();
            // Returns segments + 1 points so the arc includes both ends. With the defaults the
            // step is 360 / 20 = 18 degrees, giving 21 points from 30 to 390 degrees, and the last
            // lands on the first to close the loop. segments must be positive.
            var step = angleDeg / segments;

            for (var i = 0; i <= segments; i++)
            {
                var angleRad = GeometryHelper.DegreesToRadians(startDeg + step * i);

                // sizeX and sizeY are radii, not diameters, so the arc is an ellipse centred on
                // the origin in the XY plane.
                var x = sizeX * Math.Cos(angleRad);
                var y = sizeY * Math.Sin(angleRad);
                list.Add(new Point3D(x, y));
            }

            return list;
        }

        protected IEnumerable<Point3D[]> CreateCross(double size)
        {
            // Two segments along the diagonals of a size-by-size square centred on the origin;
            // size 2 gives (-1,-1)-(1,1) and (-1,1)-(1,-1).
            var halfSize = size * 0.5;

            var list = new List<Point3D[]>();
            list.Add(new Point3D[]
            {
                new Point3D(-halfSize, -halfSize),
                new Point3D(halfSize, halfSize)
            });
            list.Add(new Point3D[]
            {
                new Point3D(-halfSize, halfSize),
                new Point3D(halfSize, -halfSize)
            });

            return list;
        }
    }
}
