/*
 * Decides whether a point list forms a usable polygon. The two point-sequence overloads convert
 * their input to PolygonData and defer to the third. That overload first runs a well-formedness
 * check, then builds an NTS polygon from the 2D points to test emptiness, simplicity, validity and
 * area. Every overload logs exceptions as a warning and answers false rather than throwing.
 */
using NetTopologySuite.Geometries;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Logging2;

using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts
{
    public static class PolygonValidator
    {
        public static bool ValidatePolygon(IEnumerable<Infrastructure.Data.Point3D> points)
        {
            try
            {
                // Null is rejected up front. Unlike the devDept overload there is no three-point
                // minimum here, so short lists rely on the checks in the PolygonData overload.
                if (points == null)
                {
                    return false;
                }

                return ValidatePolygon(new PolygonData(points));
            }
            catch (Exception ex)
            {
                LogService.LogWarning(StringExtensions.Localize("Could not validate polygon"), ex);
                return false;
            }
        }

        public static bool ValidatePolygon(IEnumerable<Point3D> points)
        {
            try
            {
                // A null sequence throws inside Select and lands in the catch, so it returns false
                // with a logged warning. Fewer than three points cannot enclose area and are
                // refused before PolygonData is built.
                var arrayOfPoints = points.Select((item) => new Infrastructure.Data.Point3D(item.X, item.Y, item.Z)).ToArray();
                if (arrayOfPoints.Length < 3)
                {
                    return false;
                }
                else
                {
                    return ValidatePolygon(new PolygonData(arrayOfPoints));
                }
            }
            catch (Exception ex)
            {
                LogService.LogWarning(StringExtensions.Localize("Could not validate polygon"), ex);
                return false;
            }
        }

        public static bool ValidatePolygon(PolygonData polygon)
        {
            try
            {
                if (BooleanOperationsHelper.IsWellFormedPolygon(polygon))
                {
                    Polygon polygon2 = new Polygon(new LinearRing((from p in polygon.Points2D
                                                                   select new Coordinate(p.X, p.Y)).ToArray()));
                    // Area is in squared input units: a 0.03 by 0.03 square (0.0009) fails the
                    // 0.001 threshold, while a 0.04 by 0.04 square (0.0016) passes.
                    return !polygon2.IsEmpty && polygon2.IsSimple && polygon2.IsValid && polygon2.Area > 0.001;
                }

                return false;
            }
            catch (Exception ex)
            {
                LogService.LogWarning(StringExtensions.Localize("Could not validate polygon"), ex);
                return false;
            }
        }
    }
}
