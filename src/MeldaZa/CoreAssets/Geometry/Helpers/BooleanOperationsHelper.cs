/*
 * Uses the Clipper library to offset polygons and to run union, difference and intersection on
 * polygons and on shapes made of polygons, converting points to Clipper's integer IntPoint paths
 * through PointsConverter and ShapeToClipperPolygonsConverter and back. Most boolean methods
 * follow one path: build a fresh Clipper from GetClipper, add subject and clip paths, execute with
 * even-odd fill, pass the result through NormalizePaths, convert it to PolygonData and filter it
 * with RemoveInvalidPolygons. Methods that run one Clipper operation and write back into a shape
 * or list do so only after that pipeline succeeds; otherwise they return false and leave the
 * target as it was. The polygon checks validate those results, and the helpers at the end clean up
 * raw Clipper output.
 */
using CoreUtilities;
using ClipperLib;
using Failures;
using GeometryCalculations;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using Point3D = MeldaZa.CoreAssets.Infrastructure.Data.Point3D;

namespace MeldaZa.CoreAssets.Geometry.Helpers
{
    /// <summary>
    /// Holds no fields; every method builds its own Clipper or ClipperOffset, so calls share no
    /// state.
    /// </summary>
    public static class BooleanOperationsHelper
    {
        #region outer points

        /// <summary>
        /// Grows or shrinks a closed polygon by offset with mitered corners. The offset is
        /// multiplied by PointsConverter.Scale so it is in the same integer units as the converted
        /// points. ClipperOffset squares off any corner whose miter would reach further than
        /// mitterLimit times the offset. Returns null when the result is not exactly one path, for
        /// example when shrinking collapses the polygon to nothing or splits a narrow waist into
        /// two pieces.
        /// </summary>
        public static IList<Point> OffsetPoints(IReadOnlyCollection<Point> points, double offset,
            double mitterLimit)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{DD2FA23D-18BD-4D46-8B25-0E42773E62CB}");
            var clipperPoints = PointsConverter.FromClipperPoints(points);

            offset = offset*PointsConverter.Scale;

            var coffset = new ClipperOffset(mitterLimit, 0.25);
            coffset.AddPath(clipperPoints, JoinType.jtMiter, EndType.etClosedPolygon);
            List<List<IntPoint>> offsetPath = new List<List<IntPoint>>();
            coffset.Execute(ref offsetPath, offset);

            // A null return covers both zero and several result paths, so callers cannot tell them
            // apart.
            if (offsetPath != null && offsetPath.Count == 1)
                return PointsConverter.FromClipperPoints(offsetPath[0]);

            return null;
        }

        /// <summary>
        /// Uses a miter limit of 2, the same value the Point3D overload fixes.
        /// </summary>
        public static IList<Point> OffsetPoints(IReadOnlyCollection<Point> points, double offset)
        {
            return OffsetPoints(points, offset, 2);
        }

        /// <summary>
        /// Runs the same offset pipeline as the Point overload on Point3D input with a fixed miter
        /// limit of 2; its guard reports under Component.SectionEditor instead of
        /// Component.Geometry.
        /// </summary>
        public static IList<Point3D> OffsetPoints(IReadOnlyCollection<Point3D> points, double offset)
        {
            Guard.RequireNotNull(points, "points", Component.SectionEditor, "{0BD9941C-40BE-49BA-A1E2-F706904C01C5}");
            var clipperPoints = PointsConverter.FromClipperPoints(points);

            offset = offset*PointsConverter.Scale;

            var coffset = new ClipperOffset(2, 0.25);
            coffset.AddPath(clipperPoints, JoinType.jtMiter, EndType.etClosedPolygon);
            List<List<IntPoint>> offsetPath = new List<List<IntPoint>>();
            coffset.Execute(ref offsetPath, offset);

            if (offsetPath != null && offsetPath.Count == 1)
                return PointsConverter.FromClipperPoints((IEnumerable<IntPoint>)offsetPath[0]);

            return null;
        }

        #endregion

        #region union

        /// <summary>
        /// Folds everything into shapes[0]: the polygon is unioned in first, then each later shape
        /// in list order. An empty list throws ValueOutOfRangeException. Only shapes[0] is written;
        /// if a later step fails, shapes[0] keeps the union built so far and false is returned.
        /// </summary>
        public static bool TrySubtractPolygonFromShapes(IList<ShapeData> shapes, PolygonData polygon)
        {
            Guard.RequireNotNull(shapes, "shapes", Component.Geometry, "{2D17AA64-E3F1-41B1-8CF6-667B4F6D45B3}");
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{4B578BFC-3142-40D9-B524-66B6E48F6540}");

            if (!shapes.Any())
                throw new ValueOutOfRangeException("shapes", "{B47BF0EB-FE2E-4574-B2B3-38DEA3EF0754}", Component.Geometry);

            var firstShape = shapes[0];
            if (!TryUnionShapeWithPolygon(firstShape, polygon))
                return false;

            for (int i = 1; i < shapes.Count; i++)
            {
                if (!TryUnionShapes(firstShape, shapes[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Merges each later polygon into an accumulator list that starts with polygons[0]. The
        /// accumulator can hold several polygons after a step, for example when two inputs don't
        /// touch. The input list is replaced only after every merge succeeds; on a failure it is
        /// left unchanged. An empty list throws ValueOutOfRangeException.
        /// </summary>
        public static bool TryUnionPolygons(IList<PolygonData> polygons, bool strictlySimple, bool preserveCollinear)
        {
            Guard.RequireNotNull(polygons, "polygons", Component.Geometry, "{D1D6CCFA-E81A-4D59-8A4D-7E52D730FF08}");

            if (!polygons.Any())
                throw new ValueOutOfRangeException("polygons", "{386316EC-8030-4304-B26E-17391E10F8ED}", Component.Geometry);

            var firstPolygon = polygons.Take(1).ToList();
            for (int p = 1; p < polygons.Count; p++)
            {
                if (!TryMergePolygon(polygons[p], firstPolygon, strictlySimple, preserveCollinear))
                    return false;
            }

            // Clearing and refilling keeps the caller's list instance, so anyone holding it sees
            // the result.
            polygons.Clear();
            foreach (var g in firstPolygon)
                polygons.Add(g);

            return true;
        }

        /// <summary>
        /// Unions polygon (subject) with otherPolygons (clip) and, on success, replaces the
        /// contents of otherPolygons with the result; on failure otherPolygons is untouched. With
        /// even-odd fill, an area covered by an even number of clip polygons counts as empty before
        /// the union, so clip polygons that overlap each other cancel where they overlap.
        /// </summary>
        public static bool TryMergePolygon(PolygonData polygon, IList<PolygonData> otherPolygons, bool strictlySimple = true, bool preserveCollinear = true)
        {
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{A91F8344-E117-4CF5-87B8-F710049AED39}");
            Guard.RequireNotNull(otherPolygons, "otherPolygons", Component.Geometry, "{254D58FE-02BD-4E78-914A-69478A74C45A}");

            var clipper = GetClipper();
            // The caller's flags apply both to this union and to the NormalizePaths pass after it.
            clipper.StrictlySimple = strictlySimple;
            clipper.PreserveCollinear = preserveCollinear;

            var subject = ShapeToClipperPolygonsConverter.ToClipperPolygon(polygon);
            var clips = ShapeToClipperPolygonsConverter.ToClipperPolygons(otherPolygons);

            clipper.AddPath(subject, PolyType.ptSubject, true);
            clipper.AddPaths(clips, PolyType.ptClip, true);

            List<List<IntPoint>> resultPolygons = new List<List<IntPoint>>();
            var success = clipper.Execute(ClipType.ctUnion, resultPolygons, PolyFillType.pftEvenOdd,
                PolyFillType.pftEvenOdd);
            if (success)
            {                
                //fix for bad geometry
                resultPolygons = NormalizePaths(resultPolygons, PolyFillType.pftEvenOdd, strictlySimple, preserveCollinear);
                // RemoveCollinearPoints edits each IntPoint list in place, so the side-correction
                // branch below also converts the cleaned paths. Among the union methods here, only
                // this one runs that clean-up.
                resultPolygons.ForEach(r => RemoveCollinearPoints(r));

                IList<PolygonData> outputPolys = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                // A false result means a non-empty polygon failed validation, and the merge then
                // reports failure.
                if (RemoveInvalidPolygons(outputPolys))
                {
                    #region side correction

                    // When ClipperHelper.HasOverlap returns true, outputPolys is rebuilt from
                    // resultPolygons, replacing the list that RemoveInvalidPolygons just pruned.
                    if (ClipperHelper.HasOverlap(clips.ToList(), resultPolygons, subject.ToList()))
                        outputPolys = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                    #endregion

                    otherPolygons.Clear();
                    foreach (var o in outputPolys)
                        otherPolygons.Add(o);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unions every polygon of secondShape into firstShape. Unlike TryMergePolygon it always
        /// normalizes with strictly-simple, collinear-preserving settings and skips the
        /// collinear-point clean-up. firstShape's polygons are replaced only when the union
        /// succeeds and every non-empty result polygon is valid; this method writes only to
        /// firstShape.
        /// </summary>
        public static bool TryUnionShapes(ShapeData firstShape, ShapeData secondShape)
        {
            Guard.RequireNotNull(firstShape, "firstShape", Component.Geometry, "{BFB8A97F-1E2F-4003-BFD3-AFE0A28E711B}");
            Guard.RequireNotNull(secondShape, "secondShape", Component.Geometry, "{110A7A94-B6F3-456E-8D70-EDDE4593BEC0}");

            var clipper = GetClipper();
            var subjects = ShapeToClipperPolygonsConverter.ToClipperPolygons(firstShape);
            var clips = ShapeToClipperPolygonsConverter.ToClipperPolygons(secondShape);

            clipper.AddPaths(subjects, PolyType.ptSubject, true);
            clipper.AddPaths(clips, PolyType.ptClip, true);

            List<List<IntPoint>> resultPolygons = new List<List<IntPoint>>();
            var success = clipper.Execute(ClipType.ctUnion, resultPolygons, PolyFillType.pftEvenOdd,
                PolyFillType.pftEvenOdd);
            if (success)
            {
                //fix for bad geometry
                resultPolygons = NormalizePaths(resultPolygons, PolyFillType.pftEvenOdd, true, true);

                IList<PolygonData> outputPolys = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                if (RemoveInvalidPolygons(outputPolys))
                {
                    #region side correction

                    // Argument order here is subjects, result, clips; TryMergePolygon passes its
                    // clip list first.
                    if (ClipperHelper.HasOverlap(subjects.ToList(), resultPolygons, clips.ToList()))
                        outputPolys = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                    #endregion

                    firstShape.Clear();
                    firstShape.AddRange(outputPolys);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same pipeline as TryUnionShapes, with a single polygon as the clip. Setting
        /// PreserveCollinear repeats the value GetClipper already sets.
        /// </summary>
        public static bool TryUnionShapeWithPolygon(ShapeData shape, PolygonData polygon)
        {
            Guard.RequireNotNull(shape, "shape", Component.Geometry, "{34D92DFD-FBB1-49B5-B065-8F0D0452AB67}");
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{9294F359-58A5-42E8-87A5-F5FB8224CEC0}");


            var clipper = GetClipper();
            clipper.PreserveCollinear = true;
            var subjects = ShapeToClipperPolygonsConverter.ToClipperPolygons(shape);
            var clips = ShapeToClipperPolygonsConverter.ToClipperPolygon(polygon);

            clipper.AddPaths(subjects, PolyType.ptSubject, true);
            clipper.AddPath(clips, PolyType.ptClip, true);

            List<List<IntPoint>> resultPolygons = new List<List<IntPoint>>();
            var success = clipper.Execute(ClipType.ctUnion, resultPolygons, PolyFillType.pftEvenOdd,
                PolyFillType.pftEvenOdd);
            if (success)
            {
                //fix for bad geometry
                resultPolygons = NormalizePaths(resultPolygons, PolyFillType.pftEvenOdd, true, true);

                IList<PolygonData> outputPolys = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                if (RemoveInvalidPolygons(outputPolys))
                {
                    #region side correction

                    if (ClipperHelper.HasOverlap(subjects.ToList(), resultPolygons, clips.ToList()))
                        outputPolys = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                    #endregion

                    shape.Clear();
                    shape.AddRange(outputPolys);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unions each shape of shapesData into shape in turn. Every successful step has already
        /// rewritten shape, so when step k fails, shape keeps the union of the first k-1 shapes and
        /// false is returned. An empty sequence leaves shape as it is and returns true.
        /// </summary>
        public static bool TryUnionAllShapes(ShapeData shape, IEnumerable<ShapeData> shapesData)
        {
            Guard.RequireNotNull(shape, "ShapeGeometryData", Component.Geometry, "{7C1B638E-59A9-4A67-AFE2-A33F8AC4EDB6}");
            Guard.RequireNotNull(shapesData, "shapesData", Component.Geometry, "{71BF9DC9-F912-4086-9926-EA0D747AD22C}");

            foreach (var s in shapesData)
            {
                if (!TryUnionShapes(shape, s))
                    return false;
            }

            return true;
        }

        #endregion

        #region difference

        /// <summary>
        /// Wraps the single polygon in an array and delegates; the guard on existingShape lives in
        /// the other overload.
        /// </summary>
        public static bool AddPolygonToShape(ShapeData existingShape, PolygonData polygon)
        {
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{D41FE35E-FB29-4A6E-A4A7-2D99EAE1D998}");

            return AddPolygonToShape(existingShape, new[] { polygon });
        }

        /// <summary>
        /// Runs a difference: the area of shapePolygons is cut out of existingShape, and on success
        /// the remainder replaces existingShape's polygons. Example: a 10×10 square minus a 4×4
        /// square in its middle gives two paths, the outer square and the 4×4 hole; minus a square
        /// lying fully outside leaves the outer square. No side-correction step runs here.
        /// </summary>
        public static bool AddPolygonToShape(ShapeData existingShape, IEnumerable<PolygonData> shapePolygons)
        {
            Guard.RequireNotNull(existingShape, "existingShape", Component.Geometry, "{16AA372A-6B27-4766-988C-02F4C8D4BDFB}");
            Guard.RequireNotNull(shapePolygons, "shapePolygons", Component.Geometry, "{F1F0E383-7CBD-48A2-B85F-15A5B781B1C7}");

            var clipper = GetClipper();
            clipper.AddPaths(ShapeToClipperPolygonsConverter.ToClipperPolygons(existingShape), PolyType.ptSubject, true);
            clipper.AddPaths(ShapeToClipperPolygonsConverter.ToClipperPolygons(shapePolygons), PolyType.ptClip, true);

            List<List<IntPoint>> resultPolygons = new List<List<IntPoint>>();
            var success = clipper.Execute(ClipType.ctDifference, resultPolygons, PolyFillType.pftEvenOdd,
                PolyFillType.pftEvenOdd);
            if (success)
            {
                //fix for bad geometry
                resultPolygons = NormalizePaths(resultPolygons, PolyFillType.pftEvenOdd, true, true);

                IList<PolygonData> outputPolys = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                if (RemoveInvalidPolygons(outputPolys))
                {
                    existingShape.Clear();
                    existingShape.AddRange(outputPolys);
                    return true;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Treats the first polygon as the outer boundary and subtracts the other polygons from it,
        /// after merging overlapping ones through SplitShapePolygons. The shape is rebuilt as the
        /// difference result followed by the extra paths left over from those merges. A shape with
        /// no polygons returns false; with one polygon no clip paths are added, and the difference
        /// just normalizes that polygon.
        /// </summary>
        public static bool SimplifyShape(ShapeData shape)
        {
            Guard.RequireNotNull(shape, "shape", Component.Geometry, "{9EFA48BD-560C-4E12-8D0F-391F41BD64BA}");

            if (shape.PolygonsCount < 1)
                return false;

            var clipper = GetClipper();
            clipper.AddPath(ShapeToClipperPolygonsConverter.ToClipperPolygon(shape.Polygons.First()), PolyType.ptSubject,
                true);

            // Stays empty when the shape has only one polygon.
            List<List<IntPoint>> innerPolygonsList = new List<List<IntPoint>>();
            if (shape.PolygonsCount > 1)
            {
                List<List<IntPoint>> outputPolygonsList = new List<List<IntPoint>>();
                if (!SplitShapePolygons(shape, outputPolygonsList, innerPolygonsList))
                    return false;

                clipper.AddPaths(outputPolygonsList, PolyType.ptClip, true);
            }

            var resultPolygons = new List<List<IntPoint>>();
            var success = clipper.Execute(ClipType.ctDifference, resultPolygons, PolyFillType.pftEvenOdd,
                PolyFillType.pftEvenOdd);

            if (success)
            {
                //fix for bad geometry
                resultPolygons = NormalizePaths(resultPolygons, PolyFillType.pftEvenOdd, true, true);

                var outPolygons = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                var innerOutputPolygons = ShapeToClipperPolygonsConverter.ToPolygonData(innerPolygonsList);

                // Both lists must pass validation before the shape is cleared, so a failure leaves
                // the shape untouched.
                if (RemoveInvalidPolygons(outPolygons) && RemoveInvalidPolygons(innerOutputPolygons))
                {
                    shape.Clear();
                    shape.AddRange(outPolygons);
                    shape.AddRange(innerOutputPolygons);

                    return true;
                }
            }

            return false;
        }

        #region intersection

        /// <summary>
        /// True when clipping gives at least one polygon; a null from IntersectShapeWithPolygon
        /// (empty shape, no bounding-box overlap or failed clip) counts as no intersection.
        /// </summary>
        public static bool IntersectsPolygon(ShapeData shape, PolygonData polygon)
        {
            Guard.RequireNotNull(shape, "shape", Component.Geometry, "{9408E7A6-7D3F-422F-893D-CC68206174E6}");
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{8142E895-7F0D-47EE-9DBD-837AC61F803A}");

            var intersections = IntersectShapeWithPolygon(shape, polygon);
            return intersections != null && intersections.Any();
        }

        /// <summary>
        /// Stops at the first shape with a non-empty intersection; an empty list returns false.
        /// </summary>
        public static bool IntersectsAnyShape(List<ShapeData> shapes, PolygonData polygon)
        {
            Guard.RequireNotNull(shapes, "shapes", Component.Geometry, "{A7AD334E-AE3B-452C-9150-7D383E2B2ABC}");
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{67940233-39D4-4C35-99BA-9EA81A93FB8B}");

            foreach (var shape in shapes)
            {
                var intersections = IntersectShapeWithPolygon(shape, polygon);
                if (intersections != null && intersections.Any())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the overlap of the two shapes as polygons, or null when Clipper fails; an empty
        /// list means they don't overlap.
        /// </summary>
        public static IList<PolygonData> IntersectShapes(ShapeData firstShape, ShapeData secondShape)
        {
            Guard.RequireNotNull(firstShape, "firstShape", Component.Geometry, "{BE98F343-E8A7-494D-8C4C-138EBA3C7BC1}");
            Guard.RequireNotNull(secondShape, "secondShape", Component.Geometry, "{A1AC7965-FD13-444A-978E-138BDADBBF68}");

            var clipper = GetClipper();
            clipper.AddPaths(ShapeToClipperPolygonsConverter.ToClipperPolygons(firstShape), PolyType.ptSubject, true);
            clipper.AddPaths(ShapeToClipperPolygonsConverter.ToClipperPolygons(secondShape), PolyType.ptClip, true);

            List<List<IntPoint>> resultPolygons = new List<List<IntPoint>>();
            if (clipper.Execute(ClipType.ctIntersection, resultPolygons, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd))
            {
                //fix for bad geometry
                resultPolygons = NormalizePaths(resultPolygons, PolyFillType.pftEvenOdd, true, true);

                IList<PolygonData> outputPolys = ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
                // Only the pruning side effect is used: polygons with no area are dropped, and the
                // boolean result does not change what is returned.
                RemoveInvalidPolygons(outputPolys);
                return outputPolys;
            }

            return null;
        }

        /// <summary>
        /// Checks shape against each candidate and returns those with a non-empty overlap, paired
        /// with the overlap polygons. As a quick filter, only the bounding box of polygon 0 on each
        /// side is compared, and candidates whose box misses are skipped without clipping. An empty
        /// shape, or an empty candidate, yields no entry.
        /// </summary>
        public static IList<ShapesIntersectionResult> FindShapeIntersections(ShapeData shape, IEnumerable<ShapeData> shapesToCheck)
        {
            Guard.RequireNotNull(shape, "shape", Component.Geometry, "{71E1CE18-1FA0-48D5-932D-140EB48905FF}");
            Guard.RequireNotNull(shapesToCheck, "shapesToCheck", Component.Geometry, "{C33465A0-63C1-4E44-A0B9-019B7130F2AF}");

            var results = new List<ShapesIntersectionResult>();
            if (shape.PolygonsCount < 1)
                return results;

            var shapeBoundingBox = shape.GetPolygon(0).BoundingBoxData;
            foreach (var shapeToCheck in shapesToCheck)
            {
                if (shapeToCheck.PolygonsCount < 1 ||
                    !shapeBoundingBox.isBoundingBoxIntersectWithOther(shapeToCheck.GetPolygon(0).BoundingBoxData))
                    continue;

                var intersections = IntersectShapes(shapeToCheck, shape);
                if (intersections != null && intersections.Any())
                    results.Add(new ShapesIntersectionResult(shapeToCheck, intersections));
            }

            return results;
        }

        /// <summary>
        /// Like FindShapeIntersections but clips each shape against one polygon; the bounding-box
        /// filter sits inside IntersectShapeWithPolygon, which checks every shape polygon.
        /// </summary>
        public static IList<ShapesIntersectionResult> FindPolygonIntersections(PolygonData polygon, IEnumerable<ShapeData> shapesToCheck)
        {
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{79A6B7F6-7FD3-4109-ADA0-EC19C2702AD0}");
            Guard.RequireNotNull(shapesToCheck, "shapesToCheck", Component.Geometry, "{D005D5BB-B334-4C80-B82D-65AC6BAF69F5}");

            var results = new List<ShapesIntersectionResult>();
            foreach (var shapeToCheck in shapesToCheck)
            {
                var intersections = IntersectShapeWithPolygon(shapeToCheck, polygon);
                if (intersections == null)
                    continue;

                // Materializes the result once so Any and the stored list see the same data.
                var intersectionList = intersections.ToList();
                if (intersectionList.Any())
                    results.Add(new ShapesIntersectionResult(shapeToCheck, intersectionList));
            }

            return results;
        }

        /// <summary>
        /// Intersects two single polygons and returns null when Clipper fails. Unlike
        /// IntersectShapes, the normalized result is not passed through RemoveInvalidPolygons.
        /// </summary>
        public static IEnumerable<PolygonData> IntersectPolygons(PolygonData polygon1, PolygonData polygon2)
        {
            Guard.RequireNotNull(polygon1, "polygon1", Component.Geometry, "{A85FBBB5-B5BB-4858-8F38-69AC09B1A2E1}");
            Guard.RequireNotNull(polygon2, "polygon2", Component.Geometry, "{95EFABF0-0849-40DB-821B-D7E5777F1A5D}");

            var clipper = GetClipper();
            clipper.AddPath(ShapeToClipperPolygonsConverter.ToClipperPolygon(polygon1), PolyType.ptSubject, true);
            clipper.AddPath(ShapeToClipperPolygonsConverter.ToClipperPolygon(polygon2), PolyType.ptClip, true);

            List<List<IntPoint>> resultPolygons = new List<List<IntPoint>>();
            if (clipper.Execute(ClipType.ctIntersection, resultPolygons, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd))
            {
                //fix for bad geometry
                resultPolygons = NormalizePaths(resultPolygons, PolyFillType.pftEvenOdd, true, true);
                return ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
            }

            return null;
        }

        /// <summary>
        /// Returns null without clipping when the shape is empty or no shape polygon's bounding box
        /// overlaps the polygon's, so callers treat null as no intersection. Otherwise returns the
        /// normalized intersection, possibly empty, without validity filtering.
        /// </summary>
        public static IEnumerable<PolygonData> IntersectShapeWithPolygon(ShapeData existingShape, PolygonData polygon)
        {
            Guard.RequireNotNull(existingShape, "existingShape", Component.Geometry, "{B8C2657B-2C9B-4028-9A16-4EBBB58B6F8B}");
            Guard.RequireNotNull(polygon, "polygon", Component.Geometry, "{E2A1E782-7A87-4C13-9A33-9CBCC54970F6}");

            if (existingShape.PolygonsCount < 1 || !PolygonIsInside(existingShape, polygon))
                return null;

            var clipper = GetClipper();
            clipper.AddPaths(ShapeToClipperPolygonsConverter.ToClipperPolygons(existingShape), PolyType.ptSubject, true);
            clipper.AddPath(ShapeToClipperPolygonsConverter.ToClipperPolygon(polygon), PolyType.ptClip, true);

            List<List<IntPoint>> resultPolygons = new List<List<IntPoint>>();
            if (clipper.Execute(ClipType.ctIntersection, resultPolygons, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd))
            {
                //fix for bad geometry
                resultPolygons = NormalizePaths(resultPolygons, PolyFillType.pftEvenOdd, true, true);
                return ShapeToClipperPolygonsConverter.ToPolygonData(resultPolygons);
            }

            return null;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
            "CA1021:AvoidOutParameters", MessageId = "3#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        public static bool TrySplitPolygonPair(PolygonData polygon1, PolygonData polygon2, out PolygonData polygonOutput, out List<PolygonData> remainingOutputs)
        {
            Guard.RequireNotNull(polygon1, "polygon1", Component.Geometry, "{5BBD6F39-611B-47A4-A6BB-059EC585A264}");
            Guard.RequireNotNull(polygon2, "polygon2", Component.Geometry, "{FAC6FA41-8C07-4972-9EA4-0CB63E164D6C}");

            polygonOutput = null;
            remainingOutputs = new List<PolygonData>();

            var clipper = GetClipper();
            clipper.AddPath(ShapeToClipperPolygonsConverter.ToClipperPolygon(polygon1), PolyType.ptSubject, true);
            clipper.AddPath(ShapeToClipperPolygonsConverter.ToClipperPolygon(polygon2), PolyType.ptClip, true);

            List<List<IntPoint>> outputResult = new List<List<IntPoint>>();
            var success = clipper.Execute(ClipType.ctUnion, outputResult, PolyFillType.pftEvenOdd);
            if (success)
            {
                if (outputResult.Any())
                {
                    polygonOutput = ShapeToClipperPolygonsConverter.IntPointsToPolygonData(outputResult.First());
                    remainingOutputs.AddRange(ShapeToClipperPolygonsConverter.ToPolygonData(outputResult.Skip(1).ToList()));
                }

                return true;
            }

            return false;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static bool TryMergePolygonList(List<PolygonData> shapePolygons, List<PolygonData> outputShapePolygons, List<PolygonData> innerOutputPolygons)
        {
            Guard.RequireNotNull(shapePolygons, "shapePolygons", Component.Geometry, "{9F92A1F3-7B2A-4527-9A24-4CBE411F1752}");
            Guard.RequireNotNull(outputShapePolygons, "outputShapePolygons", Component.Geometry, "{274390F2-5F32-42ED-99BB-78ACC6ADD9E9}");
            Guard.RequireNotNull(innerOutputPolygons, "innerOutputPolygons", Component.Geometry, "{C8817AC0-9985-48F4-AA29-0663F1FA46AA}");

            // Both outputs are cleared first, so on a false return they hold only the partial
            // results of this call.
            outputShapePolygons.Clear();
            innerOutputPolygons.Clear();

            // Works on a copy, so shapePolygons itself is not changed.
            var existingShape = new List<PolygonData>(shapePolygons);

            while (existingShape.Any())
            {
                var currentShape = existingShape[0];

                // Every other polygon is a candidate; PathsIntersect does the actual overlap test.
                var allIntersectedByBondingBox = existingShape.Where(p => p != currentShape).ToList();
                bool wasStuffIntersected = false;
                foreach (var polygonToIntersect in allIntersectedByBondingBox)
                {
                    if (PathsIntersect(currentShape.IntPoints, polygonToIntersect.IntPoints))
                    {
                        PolygonData rectangleResult;
                        List<PolygonData> untouchedResult;
                        if (!TrySplitPolygonPair(currentShape, polygonToIntersect, out rectangleResult, out untouchedResult))
                            return false;

                        innerOutputPolygons.AddRange(untouchedResult);
                        wasStuffIntersected = true;

                        // The break restarts the while loop on the rebuilt list, since
                        // existingShape changed during the foreach.
                        if (rectangleResult != null)
                        {
                            existingShape.RemoveAt(0);
                            existingShape.Remove(polygonToIntersect);
                            existingShape.Add(rectangleResult);
                            break;
                        }
                    }
                }

                // A polygon that had an overlap is not output this round; the while loop looks at
                // the list again.
                if (wasStuffIntersected)
                    continue;

                existingShape.RemoveAt(0);
                outputShapePolygons.Add(currentShape);
            }

            return true;
        }

        #endregion

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        internal static bool PathsIntersect(List<IntPoint> subject, List<IntPoint> clip)
        {
            var clipper = GetClipper();
            clipper.AddPath(subject, PolyType.ptSubject, true);
            clipper.AddPath(clip, PolyType.ptClip, true);

            var resultPolygons = new List<List<IntPoint>>();
            var success = clipper.Execute(ClipType.ctIntersection, resultPolygons, PolyFillType.pftEvenOdd) &&
                resultPolygons.Any();

            return success;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
            "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        internal static bool SplitShapePolygons(ShapeData shape, List<List<IntPoint>> outputResultPolygons, List<List<IntPoint>> innerOutputPolygons)
        {
            outputResultPolygons.Clear();
            innerOutputPolygons.Clear();

            var outputSh = new List<PolygonData>();
            var innerPolygons = new List<PolygonData>();

            if (!TryMergePolygonList(shape.Polygons.Skip(1).ToList(), outputSh, innerPolygons))
                return false;

            outputResultPolygons.AddRange(ShapeToClipperPolygonsConverter.ToClipperPolygons(outputSh));
            innerOutputPolygons.AddRange(ShapeToClipperPolygonsConverter.ToClipperPolygons(innerPolygons));

            return true;
        }

        /// <summary>
        /// Walks the list backwards so RemoveAt doesn't shift entries not yet visited. Polygons
        /// with no area are removed; the first non-empty polygon failing IsValidPolygon stops the
        /// walk with false, with removals at higher indices already done. A null element is not
        /// empty geometry but fails validation, so it also gives false. A null or empty list
        /// returns true.
        /// </summary>
        public static bool RemoveInvalidPolygons(IList<PolygonData> polys)
        {
            if (polys != null && polys.Any())
            {
                for (int i = polys.Count - 1; i >= 0; i--)
                {
                    var p = polys[i];
                    if (IsEmptyGeometry(p))
                        polys.RemoveAt(i);
                    else if (!IsValidPolygon(p))
                        return false;
                }
                return true;
            }

            return true;
        }

        #region polygon checking

        /// <summary>
        /// Counts distinct Points2D against the total: a closed ring stores its first point again
        /// at the end, giving exactly one repeat. Example: a square stored as 5 points with the
        /// last equal to the first has 4 distinct points, 5 - 1, so true; the same square without
        /// the closing point has 4 distinct of 4, so false, as does a closed ring with one more
        /// repeated vertex.
        /// </summary>
        public static bool HasSingleClosingPoint(PolygonData points)
        {
            return points != null &&
                points.Points2D.Distinct().Count() == points.Points2DCount - 1;
        }

        /// <summary>
        /// Compares every pair of segments, using segment bounding boxes to skip pairs that can't
        /// meet. Two segments may meet only at an endpoint they share, as neighbouring edges do at
        /// a vertex; any other crossing or touching makes the polygon not well-formed. Null and
        /// invalid polygons fail before the scan.
        /// </summary>
        public static bool IsWellFormedPolygon(PolygonData points)
        {
            if (points == null || !IsValidPolygon(points))
                return false;

            var segments = points.Segments;

            // Boxes are built once per segment so the nested loop reuses them.
            var segmentsBondings = new BoundingBoxData[segments.Count];
            for (var i = 0; i < segments.Count; i++)
            {
                var segment = segments[i];
                segmentsBondings[i] = new BoundingBoxData(segment.StartPoint, segment.EndPoint);
            }

            for (int i = 0; i < segments.Count; i++)
            {
                SegmentData seg1 = segments[i];
                BoundingBoxData boundingSeg1 = segmentsBondings[i];

                for (int j = 0; j < segments.Count; j++)
                {
                    if (j == i)
                        continue;

                    SegmentData seg2 = segments[j];
                    BoundingBoxData boundingSeg2 = segmentsBondings[j];

                    if (!boundingSeg1.isBoundingBoxIntersectWithOther(boundingSeg2))
                        continue;

                    var intersectPoint = SegmentGeometry.FindIntersection(seg1, seg2);
                    if (intersectPoint != null)
                    {
                        var commonPoint = seg1.GetSharedEndpoint(seg2);
                        // PointsConverter.ArePointsNear lets the computed intersection sit
                        // slightly off the shared vertex and still count as that vertex.
                        if (commonPoint == null || !PointsConverter.ArePointsNear(commonPoint.Value, intersectPoint.Value))
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Combines the single-closing-point count with SqlGeometryHelper.IsClosedSingleRing on the
        /// polygon's SqlGeometry; HasSingleClosingPoint already returns false for null, and the
        /// null check keeps SqlGeometry from being read on null.
        /// </summary>
        public static bool IsValidPolygon(PolygonData points)
        {
            var singleClosingPoint = HasSingleClosingPoint(points);

            return points != null && singleClosingPoint && SqlGeometryHelper.IsClosedSingleRing(points.SqlGeometry);
        }

        /// <summary>
        /// Null is reported as not empty, so RemoveInvalidPolygons leaves it for IsValidPolygon to
        /// reject.
        /// </summary>
        public static bool IsEmptyGeometry(PolygonData points)
        {
            if (points == null)
                return false;

            return SqlGeometryHelper.IsAreaValid(points.SqlGeometry) == false;
        }

        #endregion

        /// <summary>
        /// Each call returns a new Clipper with default init options and collinear vertices kept;
        /// callers change flags only on their own instance.
        /// </summary>
        private static Clipper GetClipper()
        {
            return new Clipper(0) { PreserveCollinear = true };
        }

        /// <summary>
        /// Compares bounding boxes only: true when the polygon's box overlaps the box of any shape
        /// polygon. IntersectShapeWithPolygon uses it to skip clipping when no overlap is possible;
        /// true here does not mean the areas overlap.
        /// </summary>
        private static bool PolygonIsInside(ShapeData shape, PolygonData polygon)
        {
            foreach (var shapePolygon in shape.Polygons)
            {
                if (polygon.BoundingBoxData.isBoundingBoxIntersectWithOther(shapePolygon.BoundingBoxData))
                    return true;
            }

            return false;
        }

        #region boolean operations bad geometry fix

        /// <summary>
        /// Removes each point lying within tolerance, per axis, of the point before it, scanning
        /// backwards and repeating until a pass removes nothing. Example with tolerance 1: (0,0),
        /// (1,1), (5,5) becomes (0,0), (5,5). The last point is not compared with the first.
        /// </summary>
        internal static void RemoveDuplicatePoints(IList<IntPoint> points, long tolerance = 1)
        {
            Guard.RequireNotNull(points, "points", Component.Geometry, "{FABC4418-CB9C-4BAD-9F48-1C9440714BAF}");

            bool needToRepeat = true;
            while (needToRepeat)
            {
                needToRepeat = false;
                for (int i = points.Count - 1; i > 0; i--)
                {
                    var currentIntPoint = points[i];
                    var previousIntPoint = points[i - 1];

                    if (ArePointsNear(currentIntPoint, previousIntPoint, tolerance))
                    {
                        points.RemoveAt(i);
                        needToRepeat = true;
                    }
                }
            }
        }

        /// <summary>
        /// Tests each axis separately, so points are near when both |dx| and |dy| are at most
        /// tolerance. Example: (10,10) and (11,9) are near with tolerance 1; (10,10) and (12,10)
        /// are not.
        /// </summary>
        internal static bool ArePointsNear(IntPoint firstIntPoint, IntPoint secondIntPoint, long tolerance = 1)
        {
            if (Math.Abs(firstIntPoint.X - secondIntPoint.X) > tolerance)
                return false;

            if (Math.Abs(firstIntPoint.Y - secondIntPoint.Y) > tolerance)
                return false;

            return true;
        }

        /// <summary>
        /// Collapses spikes: when the points on either side of point i are near each other, the
        /// path runs out to i and straight back, so i and the point after it are removed.
        /// Near-duplicate neighbours are dropped first, and the scan stops once fewer than three
        /// points remain. Example: (0,0), (10,0), (20,0), (10,0), (10,10): at i=2 both neighbours
        /// are (10,0), so (20,0) and the second (10,0) go, leaving (0,0), (10,0), (10,10).
        /// </summary>
        internal static void RemoveCollinearPoints(IList<IntPoint> points)
        {
            if (points.Count < 3)
                return;

            RemoveDuplicatePoints(points, 1);

            if (points.Count < 3)
                return;

            for (int i = points.Count - 1; i >= 0; i--)
            {                
                var beforeIntPointIndex = points.PreviousIndex(i);
                var nextIntPointIndex = points.NextIndex(i);

                var currentPoint = points[beforeIntPointIndex];
                var nextPoint = points[nextIntPointIndex];

                if (ArePointsNear(currentPoint, nextPoint, 1))
                {
                    // The higher index is removed first so that the lower index still points at
                    // the same point.
                    points.RemoveAt(Math.Max(nextIntPointIndex, i));
                    points.RemoveAt(Math.Min(nextIntPointIndex, i));
                    // Clamps i to the new count; the loop's decrement then resumes at the point
                    // now in front of the removed pair.
                    i = Math.Min(i, points.Count);
                }

                if (points.Count < 3)
                    break;
            }            
        }        

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
            "CA1002:DoNotExposeGenericLists")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
            "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        internal static List<List<IntPoint>> NormalizePaths(List<List<IntPoint>> polygonsOutput, PolyFillType fillType = PolyFillType.pftEvenOdd, bool strictlySimple = true, bool preserveCollinear = true)
        {
            List<List<IntPoint>> result = new List<List<IntPoint>>();

            Clipper cleanUpClipper = new Clipper(0)
            {
                StrictlySimple = strictlySimple
            };
            cleanUpClipper.PreserveCollinear = preserveCollinear;

            cleanUpClipper.AddPaths(polygonsOutput, PolyType.ptSubject, true);
            cleanUpClipper.Execute(ClipType.ctUnion, result, fillType, fillType);

            return result;
        }

        #endregion
    }
}
