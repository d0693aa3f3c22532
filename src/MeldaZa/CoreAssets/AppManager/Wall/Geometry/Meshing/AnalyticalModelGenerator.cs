/*
 * Turns a wall storage model into mesh parameters and then into an analytical model.
 * CreateMeshParameters reads plates, linear objects and nodes into a ModelGenerationOptions. On
 * the way it builds plate shape data, lets the shared WallGeometryHelper resolve effective shapes,
 * and collects the mesh nodes. Generate must get options built that way, because ProcessFreeNodes
 * reads each geometry's AnalyticalShapeData.Plate. Generate keeps only the free nodes lying in,
 * near or on something, builds mesh lines from the mesh nodes and maximum sizes, and hands the
 * geometries and stiffeners to AnalyticalModelBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeometryCalculations;
using MeshGeneration;
using NetTopologySuite.Geometries;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;

public sealed class AnalyticalModelGenerator
{
    /// <summary>
    /// Lower bound for the distance at which a free node counts as near a plate; ProcessFreeNodes
    /// may enlarge it per plate.
    /// </summary>
    public static readonly double DefaultSearchDistance = 0.02;
    /// <summary>
    /// One static helper shared by every call to CreateShapeGeometries.
    /// </summary>
    private static readonly WallGeometryHelper WallGeometryHelper = new();

    public AnalyticalModel Generate(ModelGenerationOptions parameters)
    {
        if (parameters == null)
            throw new ArgumentNullException(nameof(parameters));

        // Must run before the mesh lines are generated, since it appends qualifying free nodes to
        // MeshNodes, which feed GenerateLines.
        ProcessFreeNodes(parameters);

        var modelBuilder = new AnalyticalModelBuilder(
            MeshLinesGenerator.GenerateLines(parameters.MeshNodes, parameters.MaxMeshSizeX,
                parameters.MaxMeshSizeY));

        return modelBuilder.Build(
            new MeshRequest(parameters.Geometries, parameters.Stiffeners,
                parameters.RequiredElementAreaRatio, false)
            {
                SmallElementAreaThreshold = parameters.SmallElementAreaThreshold,
                SmallElementRequiredAreaRatio = parameters.SmallElementRequiredAreaRatio,
                CancellationToken = parameters.CancellationToken
            });
    }

    /// <summary>
    /// Fixes the area ratios and the small-element threshold; only the maximum mesh size comes from
    /// the model's solver options.
    /// </summary>
    public static ModelGenerationOptions CreateMeshParameters(WallStorageModel model,
        CancellationChecker cancellationToken)
    {
        var analyticalModelShapeData = new Dictionary<MeldaZa.CoreAssets.Geometry.Data.ShapeData, AnalyticalModelShapeData>();

        if (model == null)
            throw new ArgumentNullException(nameof(model));

        var parameters = new ModelGenerationOptions
        {
            MaxMeshSize = model.SolverOptions.MaximumMeshSize,
            RequiredElementAreaRatio = 0.5,
            SmallElementRequiredAreaRatio = 0.4,
            SmallElementAreaThreshold = 1,
            CancellationToken = cancellationToken
        };

        parameters.Stiffeners.AddRange(model.LinearObjects.Select(p => new LinearObject(p)));
        // Each stiffener copy has its direction normalized in place before being used for meshing
        // and collinearity checks.
        parameters.Stiffeners.ForEach(p => DefinitionsHelper.NormalizeDirection(p));

        var analyticalModelShapeDatas = ToShapeData(model.Plates);
        var shapeGeometries = CreateShapeGeometries(analyticalModelShapeDatas, model.SolverOptions.NumberOfSegmentsInCircle, cancellationToken);
        // ToDictionary throws if two shape data entries share the same Geometry key, so each plate
        // must yield a distinct ShapeData.
        analyticalModelShapeData = analyticalModelShapeDatas.ToDictionary(p => p.Geometry, p => p);
        // Links each effective shape back to its plate so later steps can read plate type, radius
        // and order.
        shapeGeometries.ForEach(p => p.AnalyticalShapeData = analyticalModelShapeData.GetValue(p.Shape));

        // A circle whose CircleRadius is null or not positive fails the comparison and is dropped.
        // Plates with a higher Assignments.Order come first.
        var geometries = from p in shapeGeometries.Select(p => new { Geometry = p, p.Shape, Plate = p.AnalyticalShapeData.Plate })
                         where p.Plate.PolygonType != PolygonType.Circle || (p.Plate.CircleRadius > 0)
                         orderby p.Plate.Assignments.Order descending
                         select p.Geometry;
        parameters.Geometries.AddRange(geometries);

        //Add the free nodes from the model
        var freeNodes = model.Nodes.Select(p => p.Location).ToList();
        parameters.FreeNodes.AddRange(freeNodes);

        //Add the mesh nodes for the stiffener ends
        parameters.MeshNodes.AddRange(model.LinearObjects.Select(p => p.StartPoint));
        parameters.MeshNodes.AddRange(model.LinearObjects.Select(p => p.EndPoint));

        // Non-circle plates always contribute their nodes; circles contribute only in the loop
        // below, and only with a positive radius.
        var shapeGeometriesPoints = analyticalModelShapeDatas.Where(p => p.Plate.PolygonType != PolygonType.Circle).SelectMany(p => p.Geometry.GetMeshNodes());
        parameters.MeshNodes.AddRange(shapeGeometriesPoints);

        foreach (var shapeData in analyticalModelShapeDatas)
        {
            if (shapeData.Plate.PolygonType == PolygonType.Circle && shapeData.Plate.CircleRadius > 0)
            {
                parameters.MeshNodes.AddRange(shapeData.Geometry.GetMeshNodes());
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        return parameters;
    }

    /// <summary>
    /// Converts every polygon point of each plate to Point3D; one shape data entry per plate, in
    /// the same order.
    /// </summary>
    public static List<AnalyticalModelShapeData> ToShapeData(List<Plate> plates)
    {
        return plates.Select(p => new AnalyticalModelShapeData { Plate = p, Geometry = ShapeData.FromPolygons(p.Polygons.Select(pp => new PolygonData(pp.Points.Select(pn => new Point3D(pn))))) }).ToList();
    }

    public static List<ShapeGeometry> CreateShapeGeometries(IList<AnalyticalModelShapeData> analyticalModelShapeData, int numberOfSegmentsInCircle)
    {
        return CreateShapeGeometries(analyticalModelShapeData, numberOfSegmentsInCircle, TokenCancellationSignal.None);
    }

    /// <summary>
    /// Circle plates with both center and radius get a polygon of numberOfSegmentsInCircle segments
    /// appended to their geometry. Labelled plates, sorted by Order then PlateId, and unlabelled
    /// plates are passed separately. Circles without a positive radius are left out of both groups.
    /// </summary>
    public static List<ShapeGeometry> CreateShapeGeometries(IList<AnalyticalModelShapeData> analyticalModelShapeData, int numberOfSegmentsInCircle,
        CancellationChecker cancellationToken)
    {
        foreach (var analyticalModelShapeDatum in analyticalModelShapeData)
        {
            var plate = analyticalModelShapeDatum.Plate;
            if (plate.PolygonType == PolygonType.Circle && plate.CircleCenter.HasValue && plate.CircleRadius.HasValue)
            {
                var circularPlate = new PolygonData(NtsGeometryHelper.ConstructAnalyticalCircularShape(plate.CircleCenter.Value,
                    plate.CircleRadius.Value, numberOfSegmentsInCircle));

                analyticalModelShapeDatum.Geometry.AddPolygon(circularPlate);
            }

            cancellationToken.ThrowIfCancellationRequested();
        }

        var unstratifiedPlates =
            analyticalModelShapeData.Where(p => !string.IsNullOrWhiteSpace(p.Plate.Assignments.PlateLabel) && (p.Plate.PolygonType != PolygonType.Circle || p.Plate.CircleRadius > 0))
                .OrderBy(p => p.Plate.Assignments.Order).ThenBy(p => p.Plate.Assignments.PlateId).Select(p => p.Geometry).ToList();

        var stratifiedPlates = analyticalModelShapeData
            .Where(p => string.IsNullOrWhiteSpace(p.Plate.Assignments.PlateLabel) &&
                        (p.Plate.PolygonType != PolygonType.Circle || p.Plate.CircleRadius > 0)).Select(p => p.Geometry).ToList();


        // Unlike the two groups above, this list holds every geometry, including excluded circles.
        var polygons = analyticalModelShapeData.Select(p => p.Geometry).ToList();

        var shapeGeometries = WallGeometryHelper.GetEffectiveShapes(unstratifiedPlates, stratifiedPlates, polygons);

        return shapeGeometries;
    }

    /// <summary>
    /// Adds the free nodes that lie on or near a shape or on a stiffener to the mesh nodes
    /// </summary>
    private static void ProcessFreeNodes(ModelGenerationOptions parameters)
    {
        foreach (var freeNode in parameters.FreeNodes)
        {
            var pt = new NetTopologySuite.Geometries.Point(freeNode.X, freeNode.Y);
            var intersectsWallPolygon = false;
            // Stops at the first geometry that contains the node or lies within tolerance of it;
            // later geometries are not checked.
            foreach (var geometry in parameters.Geometries)
            {
                if (geometry.EffectiveGeometry != null && geometry.EffectiveGeometry.Contains(pt))
                {
                    intersectsWallPolygon = true;
                    break;
                }

                parameters.CancellationToken.ThrowIfCancellationRequested();

                double tolerance = AnalyticalModelGenerator.DefaultSearchDistance;

                if (geometry.AnalyticalShapeData.Plate.PolygonType == PolygonType.Circle && geometry.AnalyticalShapeData.Plate.CircleRadius is var r and not null)
                {
                    // The tolerance scales with the radius but never drops below the default:
                    // radius 4 gives 0.06, while radius 1 gives 0.015, so 0.02 is kept.
                    tolerance = Math.Max(tolerance, 0.015 * r.Value);
                }
                else if (geometry.AnalyticalShapeData.Plate.PolygonType != PolygonType.Circle && geometry.AnalyticalShapeData.Geometry.Polygons.Any())
                {
                    var p = geometry.AnalyticalShapeData.Geometry.GetPolygon(0);
                    // Size is the mean of the first polygon's bounding box sides; width 2 and
                    // height 4 give 3, so the tolerance becomes 0.045.
                    var polygonSize = (p.BoundingBoxData.Width + p.BoundingBoxData.Height) / 2;
                    tolerance = Math.Max(tolerance, 0.015 * polygonSize);
                }

                // A geometry with no effective geometry never matches, since the null-conditional
                // result is not true.
                if (geometry.EffectiveGeometry?.IsWithinDistance(pt, tolerance) == true)
                {
                    intersectsWallPolygon = true;
                    break;
                }
            }

            // Collinearity with any stiffener is tested for every node, whether or not it already
            // matched a plate.
            var intersectsStiffener = parameters.Stiffeners.Any(p => SegmentGeometry.IsCollinear(p.StartPoint, p.EndPoint, freeNode, true));
            parameters.CancellationToken.ThrowIfCancellationRequested();
            // Nodes that match neither a plate nor a stiffener are left out of MeshNodes and so
            // take no part in mesh line generation.
            if (intersectsStiffener || intersectsWallPolygon)
                parameters.MeshNodes.Add(freeNode);
        }
    }
}
