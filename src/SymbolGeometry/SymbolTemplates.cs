/*
 * Builds a fixed set of two-dimensional line templates for load and support symbols: arrows for
 * forces, an elliptical arc for moments, the two combined, a zigzag hinge and three sizes of cross
 * for rigid supports. The constructor creates each base shape once and makes the Y and Z variants
 * as rotated copies, so rotation leaves the base shapes untouched. GetScaledTemplates returns
 * either the stored lists or a scaled copy cached per render type and scale. The static
 * ApplyOffset and ComputeSpacing place and count symbols along a length. A single shared instance
 * uses the default sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Palettes;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using devDept.Geometry;

namespace SymbolGeometry
{
    internal sealed class SymbolTemplates
    {

        #region Variables + Properties

        private readonly Point3D[] arrow;
        private readonly Point3D[] verticalArrow;
        private readonly Point3D[] angledArrow;
        private readonly IList<Point3D[]> moment;
        private readonly IList<Point3D[]> verticalMoment;
        private readonly IList<Point3D[]> angledMoment;
        private readonly IList<Point3D[]> arrowWithMoment;
        private readonly IList<Point3D[]> verticalArrowWithMoment;
        private readonly IList<Point3D[]> angledArrowWithMoment;
        private readonly IList<Point3D[]> hinge;
        private readonly IList<Point3D[]> largeRigidSymbol;
        private readonly IList<Point3D[]> mediumRigidSymbol;
        private readonly IList<Point3D[]> smallRigidSymbol;

        private readonly int arrowSide, arrowLength, tail, circleSize, restraintSize;

        /// <summary>
        /// Holds one cache per render type, keyed by scale and filled on demand by
        /// GetScaledTemplates. A render type missing here makes that method return null for any
        /// scale other than 1.
        /// </summary>
        private readonly IDictionary<RenderType, Dictionary<double, IList<Point3D[]>>> scaledRepresentations = new Dictionary<RenderType, Dictionary<double, IList<Point3D[]>>>
        {
            { RenderType.ForceX, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.ForceY, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.ForceZ, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.MomentX, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.MomentY, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.MomentZ, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.RigidLarge, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.RigidSmall, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.RigidMedium, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.Hinge, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.ForceAndMomentX, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.ForceAndMomentY, new Dictionary<double, IList<Point3D[]>>() },
            { RenderType.ForceAndMomentZ, new Dictionary<double, IList<Point3D[]>>() },
        };

        #endregion

        public SymbolTemplates(int arrowSide = 4, int arrowLength = 10, int tail = 12, int circleSize = 7)
        {
            this.arrowSide = arrowSide;
            this.arrowLength = arrowLength;
            this.tail = tail;
            this.circleSize = circleSize;
            // This reads properties backed by the fields assigned just above, so it must come
            // after them. With the defaults it is 2 * (10 + 12) = 44.
            restraintSize = 2 * (ArrowLength + Tail);

            // Generate the arrow with a certain arrowSide, arrow length, and tail length
            var p1 = new Point3D(arrowLength, 0, 0);
            // Taken in order, the points go from the base centre to one barb, to the tip at the
            // origin, to the other barb, back to the base, and out along the tail. With the
            // defaults the barbs sit at (10, 4) and (10, -4) and the tail ends at (22, 0).
            var p2 = new Point3D(arrowLength, arrowSide, 0);
            var p3 = new Point3D(0, 0, 0);
            var p4 = new Point3D(arrowLength, -arrowSide, 0);
            var p5 = new Point3D(arrowLength, 0, 0);
            var p6 = new Point3D(arrowLength + tail, 0, 0);
            arrow = new[] { p1, p2, p3, p4, p5, p6 };

            // Rotated variants are made from copies because rotation moves the points in place.
            verticalArrow = GeneratePointsCopy(arrow);
            RotatePointZ(verticalArrow, 90);

            angledArrow = GeneratePointsCopy(arrow);
            RotatePointZ(angledArrow, 225);

            // Get moment symbol
            moment = new List<Point3D[]>();
            // The circle of radius 7 is squeezed in X by 0.4 and shifted by 18. So the point at
            // 30, (6.06, 3.5), becomes (20.42, 3.5), and the arc is an ellipse with half-widths
            // 2.8 and 7 centred at (18, 0) on the shaft.
            var arrowTip = GetTranslatedArrowTip(circleSize, circleSize);
            PreProcessingScale(arrowTip, 0.4f, 1f, 1f);
            PostProcessingScale(arrowTip, 18f, 0f, 0f);
            moment.Add(arrowTip.ToArray());
            var p7 = new Point3D(0, 0, 0);
            var p8 = new Point3D(tail + arrowLength, 0);
            // The shaft runs from the origin through the arc to 22 with the defaults.
            moment.Add(new[] { p7, p8 });

            verticalMoment = GeneratePointsCopy(moment);
            RotatePointZ(verticalMoment, 90);
            angledMoment = GeneratePointsCopy(moment);
            RotatePointZ(angledMoment, 225);

            // Get arrow combined with moment
            arrowWithMoment = new List<Point3D[]>()
            {
                GeneratePointsCopy(arrow),
                arrowTip.ToArray()
            };

            verticalArrowWithMoment = GeneratePointsCopy(arrowWithMoment);
            RotatePointZ(verticalArrowWithMoment, 90);

            angledArrowWithMoment = GeneratePointsCopy(arrowWithMoment);
            RotatePointZ(angledArrowWithMoment, 225);

            // Get base hinge symbol
            double hingeWidth = DrawingConstants.ViewCubeSize;
            double hingeLength = DrawingConstants.ViewCubeMargin;
            // The hinge is sized from view-cube constants rather than the arrow sizes. It is a
            // line with one zigzag peak between a quarter and three quarters of its width and a
            // cross bar at the far end, and it is then rotated by -45.
            hinge = new List<Point3D[]>()
            {
                new[]
                {
                    new Point3D( 0, 0),
                    new Point3D( 0.25 * hingeWidth, 0),
                    new Point3D( 0.45 * hingeWidth, 0.5 * hingeLength),
                    new Point3D( 0.55 * hingeWidth, -0.5 * hingeLength),
                    new Point3D( 0.75 * hingeWidth, 0),
                    new Point3D( hingeWidth, 0),
                    new Point3D( hingeWidth, 0.5 * hingeLength),
                    new Point3D( hingeWidth, -0.5 * hingeLength)
                }
            };
            RotatePointZ(hinge, -45);
            // Create rigid surface symbols.
            largeRigidSymbol = GetRigidSymbol(9.0f);
            mediumRigidSymbol = GetRigidSymbol(7.0f);
            smallRigidSymbol = GetRigidSymbol(5.0f);
        }

        /// <summary>
        /// The shared instance is built with the same values as the parameter defaults.
        /// </summary>
        public static SymbolTemplates Instance { get; } = new SymbolTemplates(4, 10, 12, 7);
        public int ArrowSide => arrowSide;


        public int ArrowLength => arrowLength;


        public int Tail => tail;


        public int CircleSize => circleSize;

        public int RestraintSize => restraintSize;

        #region Functions

        public IList<Point3D[]> GetScaledTemplates(RenderType renderType, float scale)
        {
            // A scale within 0.001 of 1 returns the stored lists themselves, so callers must not
            // change them. Any other scale is computed once per render type and scale, then
            // cached. The copy is taken before scaling because scaling moves points in place. Only
            // X and Y are scaled, and each distinct scale value gets its own entry.
            if (Math.Abs(scale - 1d) > 0.001)
            {
                if (!scaledRepresentations.TryGetValue(renderType, out var scales))
                    return null;
                if (scales.TryGetValue(scale, out var returnMesh)) return returnMesh;
                returnMesh = GetRepresentationFromSource(renderType);
                returnMesh = GeneratePointsCopy(returnMesh);
                PreProcessingScale(returnMesh, scale, scale, 1);
                scales[scale] = returnMesh;
                return returnMesh;
            }
            return GetRepresentationFromSource(renderType);
        }

        public static void ApplyOffset(RenderType renderType, double renderScale, ref double xshift, ref double yshift, ref double zshift)
        {
            // Shifts the placement by renderScale. X kinds move +X, Y kinds move +Y, Z kinds move
            // -X and -Y, and the hinge moves +X and -Y. Rigid crosses, centred on the origin, stay
            // put, and zshift is never changed. Example: renderScale 3 from (0, 0) gives (-3, -3)
            // for ForceZ.
            switch (renderType)
            {
                case RenderType.MomentX:
                case RenderType.ForceX:
                case RenderType.ForceAndMomentX:
                    xshift += renderScale;
                    break;
                case RenderType.MomentY:
                case RenderType.ForceY:
                case RenderType.ForceAndMomentY:
                    yshift += renderScale;
                    break;
                case RenderType.MomentZ:
                case RenderType.ForceZ:
                case RenderType.ForceAndMomentZ:
                    xshift = xshift - renderScale;
                    yshift = yshift - renderScale;
                    break;
                case RenderType.Hinge:
                    xshift = xshift + renderScale;
                    yshift = yshift - renderScale;
                    break;
                case RenderType.RigidLarge:
                case RenderType.RigidMedium:
                case RenderType.RigidSmall:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(renderType), renderType, null);
            }
        }

        public void ComputeSpacing(double length, double renderScale, out int meshes, out double offset)
        {
            // Tries 5, then 3, then 1 symbols, stopping at the first count whose gaps of 2 *
            // RestraintSize plus a margin of 3 * RestraintSize fit in length; 1 is taken without a
            // test. With RestraintSize 44 and renderScale 1, five symbols need 484 and three need
            // 308. So length 500 gives 5 and length 300 gives 1.
            var ceiling = 2;
            meshes = 5; // We will start with 5 arrows and go down
            // Loop to determine how many restraint arrow to display
            while (meshes > 1)
            {
                // enough space for next two arrows
                if ((meshes - 1) * 2 * RestraintSize * renderScale + 3 * RestraintSize * renderScale <= length)
                    break;
                meshes = meshes - ceiling;
            }
            // A single symbol gets half the length, 150 for a length of 300. Otherwise the space
            // left after the margin is split among the gaps: (500 - 132) / 4 = 92.
            offset = meshes - 1 <= 0
                ? (length) / 2
                : (length - (3 * RestraintSize * renderScale)) / (meshes - 1);
        }


        /// <summary>
        /// Each rigid symbol is an X whose diagonals span the given width; 9 gives (-4.5, -4.5) to
        /// (4.5, 4.5).
        /// </summary>
        private static IList<Point3D[]> GetRigidSymbol(float hW)
        {
            var hH = hW * 0.5f;
            var symbol = new List<Point3D[]>
            {
                new[] { new Point3D(-hH, -hH), new Point3D(hH, hH) },
                new[] { new Point3D(-hH, hH), new Point3D(hH, -hH) },
            };
            return symbol;
        }

        /// <summary>
        /// Multiplies every coordinate by its factor, changing the points in place.
        /// </summary>
        private static void PreProcessingScale(IList<Point3D[]> meshes, float x=1, float y=1, float z=1)
        {
            foreach (var mesh in meshes)
                PreProcessingScale(mesh, x, y, z);
        }

        private static void PreProcessingScale(IList<Point3D> mesh,
            float x = 1, float y = 1, float z = 1)
        {
            foreach (var point in mesh)
            {
                point.X = point.X * x;
                point.Y = point.Y * y;
                point.Z = point.Z * z;
            }
        }

        /// <summary>
        /// Adds the given values to every coordinate, a translation done in place.
        /// </summary>
        private static void PostProcessingScale(IList<Point3D> mesh,
            float x, float y, float z)
        {
            for (var i = 0; i < mesh.Count; i++)
            {
                var point = mesh[i];
                point.X = point.X + x;
                point.Y = point.Y + y;
                point.Z = point.Z + z;
            }
        }

        private static void RotatePointZ(Point3D[] points, double angle)
        {
            EyeshotGeometry.Rotate(points, Vector3D.AxisZ, angle);
        }

        private List<Point3D> GetTranslatedArrowTip(double semiMajorAxis, double semiMinorAxis)
        {
            var tipRes = new List<Point3D>();
            // Major = x, minor = y
            var numInterval = 20; // Divide it by X intervals
            var start = 30d;
            var increment = 15f;
            // The loop bound is inclusive, so 20 intervals give 21 points from 30 to 330 in steps
            // of 15, leaving an open gap around +X.
            for (var i = 0; i <= numInterval; i++)
            {
                var rad = GeometryHelper.DegreesToRadians(start + increment * i);
                var x = semiMajorAxis * Math.Cos(rad);
                var y = semiMinorAxis * Math.Sin(rad);
                tipRes.Add(new Point3D(x, y));
            }
            return tipRes;
        }

        /// <summary>
        /// Returns the stored templates themselves. The single-arrow kinds get a new list around
        /// the shared array, and an unknown type throws.
        /// </summary>
        private IList<Point3D[]> GetRepresentationFromSource(RenderType renderType)
        {
            switch (renderType)
            {
                case RenderType.MomentX:
                    return moment;
                case RenderType.MomentY:
                    return verticalMoment;
                case RenderType.MomentZ:
                    return angledMoment;
                case RenderType.ForceX:
                    return new List<Point3D[]> { arrow };
                case RenderType.ForceY:
                    return new List<Point3D[]> { verticalArrow };
                case RenderType.ForceZ:
                    return new List<Point3D[]> { angledArrow };
                case RenderType.ForceAndMomentX:
                    return arrowWithMoment;
                case RenderType.ForceAndMomentY:
                    return verticalArrowWithMoment;
                case RenderType.ForceAndMomentZ:
                    return angledArrowWithMoment;
                case RenderType.Hinge:
                    return hinge;
                case RenderType.RigidLarge:
                    return largeRigidSymbol;
                case RenderType.RigidMedium:
                    return mediumRigidSymbol;
                case RenderType.RigidSmall:
                    return smallRigidSymbol;
            }
            throw new ArgumentOutOfRangeException(nameof(renderType), renderType, null);
        }

        /// <summary>
        /// Deep copy of mesh
        /// </summary>
        private IList<Point3D[]> GeneratePointsCopy(IList<Point3D[]> meshSource)
        {
            return meshSource.Select(GeneratePointsCopy).ToList();
        }

        /// <summary>
        /// Copies X, Y and Z into new points, so scaling or rotating the result leaves the source
        /// unchanged.
        /// </summary>
        private Point3D[] GeneratePointsCopy(Point3D[] source)
        {
            var length = source.Length;
            var returnPoints = new Point3D[length];
            for (var i = 0; i < length; i++)
            {
                var p = source[i];
                returnPoints[i] = new Point3D(p.X, p.Y, p.Z);
            }
            return returnPoints;
        }

        private void RotatePointZ(IList<Point3D[]> points, double angle)
        {
            foreach (var point in points)
                EyeshotGeometry.Rotate(point, Vector3D.AxisZ, angle);
        }
        #endregion
    }
}
