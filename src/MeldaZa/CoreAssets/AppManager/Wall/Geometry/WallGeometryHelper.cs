/*
 * Provides wall geometry operations on NetTopologySuite: shared tolerance and precision constants,
 * resolution of source and structure shapes into effective ShapeGeometry objects, subtraction of
 * opening unions from wall unions, and centroid computation. Instance methods route work through a
 * per-instance NtsGeometryHelper whose circle segmentation is fixed at construction. The static
 * methods convert PolygonGeometry inputs to NTS geometries and work on them directly.
 */
using System.Collections.Generic;
using System.Linq;

using App.WallModelValidation;

using devDept.Geometry;

using JetBrains.Annotations;

using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;

using Runtime.Utilities;

using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;

using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry
{
    public sealed class WallGeometryHelper
    {
        /// <summary>
        /// Runs the parameterless constructor first, then assigns a new helper built from the two
        /// override arguments in place of the one that constructor configured.
        /// </summary>
        public WallGeometryHelper(bool overrideCirclesSegments, int overridenCircleSegments) : this()
        {
            geometryHelper = new NtsGeometryHelper(overrideCirclesSegments, overridenCircleSegments);
        }

        [NotNull]
        private readonly NtsGeometryHelper geometryHelper = new NtsGeometryHelper();

        public WallGeometryHelper()
        {
            // Circle segment counts come from a fresh WallLimits instance, so every helper made
            // through this path gets the same default segmentation.
            var meshSettings = new WallLimits();
            geometryHelper.Configure(meshSettings.AvailableCircleSegments);
        }

        public static readonly double Epsilon = 0.001;

        public static readonly double MinArea = 0.03;

        public static readonly double CoordinateSnap = 0.0015;

        public static readonly double DimensionThreshold = 0.001;

        public static readonly int DimensionDecimalDigits = 4;

        /// <summary>
        /// A fixed NTS precision model with scale 10000 rounds coordinates to steps of 1/10000,
        /// matching DimensionDecimalDigits; for example, 1.23456 becomes 1.2346.
        /// </summary>
        protected internal static readonly PrecisionModel DefaultPrecisionModel = new PrecisionModel(10000);

        /// <summary>
        /// Returns precision data used in geometry calculation.
        /// </summary>
        public static PrecisionData CreatePrecisionData() => new PrecisionData
        {
            Epsilon = Epsilon,
            MinArea = MinArea,
            CoordinateSnap = CoordinateSnap,
            DimensionThreshold = DimensionThreshold,
            DimensionDecimalDigits = DimensionDecimalDigits,

            PrecisionModel = DefaultPrecisionModel
        };

        /// <summary>
        /// Returns partly translated list of shapes based on original. In the result list non-valid shapes are replaced with valid one and
        /// every element doesn't contain any intersection with other shape.
        /// </summary>
        /// <param name="originalShapes">original (source) shapes to translate</param>
        /// <param name="siStructures">structure shapes</param>
        /// <param name="osStructures">structure shapes</param>
        public List<ShapeGeometry> GetEffectiveShapes(IList<ShapeData> originalShapes, IList<ShapeData> siStructures, IList<ShapeData> osStructures)
        {
            // Delegates with TokenCancellationSignal.None, so this overload cannot be cancelled.
            return GetEffectiveShapes(originalShapes, siStructures, osStructures, TokenCancellationSignal.None);
        }

        public List<ShapeGeometry> GetEffectiveShapes(IList<ShapeData> originalShapes, IList<ShapeData> siStructures,
                                                      IList<ShapeData> osStructures, CancellationChecker cancellation)
        {
            // A new EffectiveGeometryHelper is built on each call around this instance's
            // NtsGeometryHelper, and ShapeGeometry.Factory makes it return ShapeGeometry objects.
            var shapeGeometryHelper = new EffectiveGeometryHelper<ShapeGeometry>(ShapeGeometry.Factory, geometryHelper);
            return shapeGeometryHelper.GetEffectiveShapeGeometry(originalShapes, siStructures, osStructures, cancellation);
        }

        /// <summary>
        /// Returns the union of the wall shapes with the union of the opening shapes subtracted.
        /// </summary>
        /// <param name="wallShapes">walls only</param>
        /// <param name="openingShapes">openings</param>
        [CanBeNull]
        public static NtsGeometry SubtractUnions([NotNull] IList<PolygonGeometry> wallShapes, [NotNull] IList<PolygonGeometry> openingShapes)
        {
            var wallGeometries = wallShapes.Select(v => v.ToGeometry()).ToList();
            var openingGeometries = openingShapes.Select(v => v.ToGeometry()).ToList();

            NtsGeometry result = null;
            NtsGeometry openings = null;
            // An empty wall list leaves result null, so callers get null rather than an empty
            // geometry, as the CanBeNull mark allows.
            if (wallGeometries.Any())
            {
                result = new UnaryUnionOp(wallGeometries).Union();
            }
            if (openingGeometries.Any())
            {
                openings = new UnaryUnionOp(openingGeometries).Union();
            }

            // The difference runs only when both unions exist and are non-empty. For example, two
            // walls and zero openings return just the union of the two walls.
            if (result != null && openings != null && !result.IsEmpty && !openings.IsEmpty)
            {
                result = result.Difference(openings);
            }

            return result;
        }


        public static Point3D ComputeCentroidPoint([NotNull] List<PolygonGeometry> shapes, [NotNull] List<PolygonGeometry> ignoredShapes)
        {
            var shapeGeometries = shapes.Select(v => v.ToGeometry()).ToList();
            var ignoredShapeGeometries = ignoredShapes.Select(v => v.ToGeometry()).ToList();
            // Both lists are converted to NTS geometries before the centroid calculation, which
            // takes the ignored shapes as a separate argument.
            return NtsGeometryHelper.CalculateCentroid(shapeGeometries, ignoredShapeGeometries);
        }
    }
}
