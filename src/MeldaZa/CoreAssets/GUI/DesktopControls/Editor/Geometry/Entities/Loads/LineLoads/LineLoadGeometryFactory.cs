/*
 * Builds the polylines that draw a line load as arrows beside a straight member, one method for a
 * member along X and one for a member along Y. Each force component Wx, Wy, Wz that is non-zero
 * adds its own arrows, sized by its share of the largest force magnitude. Arrows perpendicular to
 * the member also get a line through their far ends. Each method first writes scale, offset and
 * length into one of four arrow-grid settings objects held by this factory. It then asks
 * ArrowGeometry to lay out a row of up to five arrows and streams the resulting point arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LineLoads
{
    public sealed class LineLoadGeometryFactory : EntityGeometryFactory
    {
        /// <summary>
        /// Shared instance; the grid settings fields below belong to it, so every caller of
        /// Instance writes into the same four objects.
        /// </summary>
        public static LineLoadGeometryFactory Instance { get; } = new LineLoadGeometryFactory();

        /// <summary>
        /// Arrow dimensions in unscaled units; the methods multiply lengths taken from it by
        /// sharedRenderData.Scale.
        /// </summary>
        public LoadsArrowGeometryFactory ArrowGeometry { get; } = new LoadsArrowGeometryFactory(
            arrowSide: 4,
            headLength: 9,
            tailLength: 21);

        /// <summary>
        /// Geometry for a member running along +X from the origin to availableLength. Each yielded
        /// array is a polyline in the member's local coordinates.
        /// </summary>
        public IEnumerable<Point3D[]> GetHorizontalGeometries(LineLoadSharedRenderData sharedRenderData, LineLoadRenderData renderData, double availableLength)
        {
            // As an iterator, this setup runs when enumeration starts, not when the method is
            // called, so the grid settings hold whatever the latest enumeration wrote.
            horizontalStiffererXForces.Scale = sharedRenderData.Scale;
            // Axial arrows are shortened by the factor, so they are shifted by half of the removed
            // tail to keep them centred in their slots. With tail 21, Wx 5 and a maximum of 10,
            // the shift is (1 - 0.5) * 10.5 = 5.25 before scaling.
            horizontalStiffererXForces.OffsetX = ((1 - Math.Abs(renderData.Wx / sharedRenderData.MaxAbsForceValue)) * (ArrowGeometry.ArrowTailLength / 2.0)) * sharedRenderData.Scale;
            horizontalStiffererXForces.AvailableLengthX = availableLength;

            horizontalStiffenerYZForces.Scale = sharedRenderData.Scale;
            horizontalStiffenerYZForces.AvailableLengthX = availableLength;

            // Wx
            if (renderData.Wx != 0)
            {
                // Share of the largest force magnitude, 0 to 1 when MaxAbsForceValue bounds every
                // component. Arrow length grows with it.
                var factorX = Math.Abs(renderData.Wx / sharedRenderData.MaxAbsForceValue);
                var xArrowParameters = GetArrowParameters(ArrowGeometry.DefaultHorizontalParameters, factorX, direction: renderData.Wx > 0 ? ArrowDirection.Positive : ArrowDirection.Negative);
                // One parameter set gives a single row of arrows along the member; SelectMany
                // flattens each arrow's polylines into one stream.
                var xArrowsGeometry = ArrowGeometry.GetArrowsGridGeometry(horizontalStiffererXForces, new List<ArrowParameters> { xArrowParameters }).SelectMany(x => x.Geometry);
                foreach (var g in xArrowsGeometry)
                {
                    yield return g;
                }
            }

            //Wy
            if (renderData.Wy != 0)
            {
                var factorY = Math.Abs(renderData.Wy / sharedRenderData.MaxAbsForceValue);
                var arrowHeadLengthLogic = ArrowGeometry.GetArrowHeadLength(HeadType.Simple) * sharedRenderData.Scale;
                // Line joining the arrow tips on the +Y side. Its distance is the scaled tail (at
                // least 1 unit so tiny loads stay visible) plus the scaled head plus the
                // member-size offset. With factor 0.5, tail 21 and scale 2 that is 21 + 2 * head +
                // offset.
                var yArrowsGeometry = GetHorizontalLine(availableLength, Math.Max(ArrowTailLength * factorY, 1) * sharedRenderData.Scale + arrowHeadLengthLogic + sharedRenderData.LinearObjectSizeOffset, 0);
                yield return yArrowsGeometry;

                var yArrowParameters = GetArrowParameters(ArrowGeometry.DefaultVerticalParameters, factorY, direction: renderData.Wy > 0 ? ArrowDirection.Positive : ArrowDirection.Negative);
                var yArrowGridGeometry = ArrowGeometry.GetArrowsGridGeometry(horizontalStiffenerYZForces, new List<ArrowParameters> { yArrowParameters }).SelectMany(x => x.Geometry);
                foreach (var g in yArrowGridGeometry)
                {
                    // Moves each arrow clear of the member by the same offset included in the
                    // joining line, so the arrows end on that line.
                    Translate(g, 0, sharedRenderData.LinearObjectSizeOffset, 0);
                    yield return g;
                }
            }

            //Wz
            if (renderData.Wz != 0)
            {
                // 2D views cannot show depth. They draw the fixed cross segments from the
                // constructor at grid positions, with no arrow parameters, and no factor or sign
                // is applied.
                if (sharedRenderData.Is2D)
                {
                    var zArrowsGeometry = ArrowGeometry.GetArrowsGridGeometry(horizontalStiffenerYZForces, new List<ArrowParameters>(), positiveWz2DBasePointsHorizontal).SelectMany(x => x.Geometry);
                    foreach (var g in zArrowsGeometry)
                    {
                        yield return g;
                    }
                }
                else
                {
                    // Same construction as Wy, but the joining line and the arrows are pushed
                    // along +Z instead of +Y.
                    var factorZ = Math.Abs(renderData.Wz / sharedRenderData.MaxAbsForceValue);
                    var arrowHeadLengthLogic = ArrowGeometry.GetArrowHeadLength(HeadType.Simple) * sharedRenderData.Scale;
                    var zArrowGeometry = GetHorizontalLine(availableLength, 0, Math.Max(ArrowTailLength * factorZ, 1) * sharedRenderData.Scale + arrowHeadLengthLogic + sharedRenderData.LinearObjectSizeOffset);
                    yield return zArrowGeometry;

                    var zArrowParameters = GetArrowParameters(ArrowGeometry.DefaultDepthParameters, factorZ, direction: renderData.Wz > 0 ? ArrowDirection.Positive : ArrowDirection.Negative);
                    var zArrowsGeometry = ArrowGeometry.GetArrowsGridGeometry(horizontalStiffenerYZForces, new List<ArrowParameters> { zArrowParameters }).SelectMany(x => x.Geometry);
                    foreach (var g in zArrowsGeometry)
                    {
                        Translate(g, 0, 0, sharedRenderData.LinearObjectSizeOffset);
                        yield return g;
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart for a member running along +Y from the origin to availableLength. The axial
        /// component is now Wy, and Wx arrows sit on the negative X side.
        /// </summary>
        public IEnumerable<Point3D[]> GetVerticalGeometries(LineLoadSharedRenderData sharedRenderData, LineLoadRenderData renderData, double availableLength)
        {
            verticalStiffenerXZForces.Scale = sharedRenderData.Scale;
            verticalStiffenerXZForces.AvailableLengthY = availableLength;

            verticalStiffenerYForces.Scale = sharedRenderData.Scale;
            // Same centring shift as for axial Wx in the horizontal case, applied along Y and
            // driven by Wy.
            verticalStiffenerYForces.OffsetY = ((1 - Math.Abs(renderData.Wy / sharedRenderData.MaxAbsForceValue)) * (ArrowGeometry.ArrowTailLength / 2.0)) * sharedRenderData.Scale;
            verticalStiffenerYForces.AvailableLengthY = availableLength;

            // Wx
            if (renderData.Wx != 0)
            {
                var factorX = Math.Abs(renderData.Wx / sharedRenderData.MaxAbsForceValue);
                var arrowHeadLengthLogic = ArrowGeometry.GetArrowHeadLength(HeadType.Simple) * sharedRenderData.Scale;
                // The minus sign puts the joining line on the -X side of the member. It matches
                // the negative origin alignment and the negative translation of the arrows below.
                var xArrowGeometry = GetVerticalLine(availableLength, -(Math.Max(ArrowTailLength * factorX, 1) * sharedRenderData.Scale + arrowHeadLengthLogic + sharedRenderData.LinearObjectSizeOffset), 0);
                yield return xArrowGeometry;

                // Negative origin alignment is passed only here, because these arrows grow away
                // from the member toward -X.
                var xArrowParameters = GetArrowParameters(ArrowGeometry.DefaultHorizontalParameters, factorX, direction: renderData.Wx > 0 ? ArrowDirection.Positive : ArrowDirection.Negative, originAlignment: ArrowOriginAlignment.Negative);
                var xArrowsGeometry = ArrowGeometry.GetArrowsGridGeometry(verticalStiffenerXZForces, new List<ArrowParameters> { xArrowParameters }).SelectMany(x => x.Geometry);
                foreach (var g in xArrowsGeometry)
                {
                    // Pushes the arrows to -X by the member-size offset so they meet the line
                    // built above.
                    Translate(g, -sharedRenderData.LinearObjectSizeOffset, 0, 0);
                    yield return g;
                }
            }

            // Wy
            if (renderData.Wy != 0)
            {
                var factorY = Math.Abs(renderData.Wy / sharedRenderData.MaxAbsForceValue);
                var yArrowParameters = GetArrowParameters(ArrowGeometry.DefaultVerticalParameters, factorY, direction: renderData.Wy > 0 ? ArrowDirection.Positive : ArrowDirection.Negative);
                var yArrowsGeometry = ArrowGeometry.GetArrowsGridGeometry(verticalStiffenerYForces, new List<ArrowParameters> { yArrowParameters }).SelectMany(x => x.Geometry);
                foreach (var g in yArrowsGeometry)
                {
                    yield return g;
                }
            }

            // Wz (Depth)
            if (renderData.Wz != 0)
            {
                if (sharedRenderData.Is2D)
                {
                    // Uses the base points rotated by 90 degrees, so the 2D depth marker still
                    // lies across a Y-direction member.
                    var zArrowsGeometry = ArrowGeometry.GetArrowsGridGeometry(verticalStiffenerXZForces, new List<ArrowParameters>(), positiveWz2DBasePointsVertical).SelectMany(x => x.Geometry);
                    foreach (var g in zArrowsGeometry)
                    {
                        yield return g;
                    }
                }
                else
                {
                    var factorZ = Math.Abs(renderData.Wz / sharedRenderData.MaxAbsForceValue);
                    var arrowHeadLengthLogic = ArrowGeometry.GetArrowHeadLength(HeadType.Simple) * sharedRenderData.Scale;
                    // Depth line is on +Z as in the horizontal case, with the same length formula:
                    // max(tail * factor, 1) * scale + scaled head + offset.
                    var zArrowGeometry = GetVerticalLine(availableLength, 0, Math.Max(ArrowTailLength * factorZ, 1) * sharedRenderData.Scale + arrowHeadLengthLogic + sharedRenderData.LinearObjectSizeOffset);
                    yield return zArrowGeometry;

                    var zArrowParameters = GetArrowParameters(ArrowGeometry.DefaultDepthParameters, factorZ, direction: renderData.Wz > 0 ? ArrowDirection.Positive : ArrowDirection.Negative);
                    var zArrowsGeometry = ArrowGeometry.GetArrowsGridGeometry(verticalStiffenerXZForces, new List<ArrowParameters> { zArrowParameters }).SelectMany(x => x.Geometry);
                    foreach (var g in zArrowsGeometry)
                    {
                        Translate(g, 0, 0, sharedRenderData.LinearObjectSizeOffset);
                        yield return g;
                    }
                }
            }
        }

        /// <summary>
        /// Grid for axial arrows on an X member: up to five arrows along X and one across. Spacing
        /// is by length and the row is centred, which is what OffsetX above adjusts.
        /// </summary>
        private readonly ArrowsGridParameters horizontalStiffererXForces = new ArrowsGridParameters
        {
            MaxArrowsCountX = 5,
            MaxArrowsCountY = 1,
            SpacingTypeX = SpacingType.ByLength,
            SpacingTypeY = SpacingType.ByLength,
            SpacingFactorX = 0.5,
            SpacingFactorY = 0.5,
            ArrowsAlignmentX = ArrowsAlignment.Centered,
            ArrowsAlignmentY = ArrowsAlignment.EdgeToEdge,
        };

        /// <summary>
        /// Grid shared by Wy and Wz on an X member: up to five arrows along X, spaced by width and
        /// placed edge to edge along the available length.
        /// </summary>
        private readonly ArrowsGridParameters horizontalStiffenerYZForces = new ArrowsGridParameters
        {
            MaxArrowsCountX = 5,
            MaxArrowsCountY = 1,
            SpacingTypeX = SpacingType.ByWidth,
            SpacingTypeY = SpacingType.ByWidth,
            SpacingFactorX = 1,
            SpacingFactorY = 1,
            ArrowsAlignmentX = ArrowsAlignment.EdgeToEdge,
            ArrowsAlignmentY = ArrowsAlignment.EdgeToEdge,
        };

        /// <summary>
        /// Mirror of horizontalStiffenerYZForces for a Y member: five arrows along Y, one across.
        /// Wx and Wz both use it.
        /// </summary>
        private readonly ArrowsGridParameters verticalStiffenerXZForces = new ArrowsGridParameters
        {
            MaxArrowsCountX = 1,
            MaxArrowsCountY = 5,
            SpacingTypeX = SpacingType.ByWidth,
            SpacingTypeY = SpacingType.ByWidth,
            SpacingFactorX = 1,
            SpacingFactorY = 1,
            ArrowsAlignmentX = ArrowsAlignment.EdgeToEdge,
            ArrowsAlignmentY = ArrowsAlignment.EdgeToEdge,
        };

        /// <summary>
        /// Mirror of horizontalStiffererXForces for a Y member. The row is centred along Y, and
        /// OffsetY is set each time for axial Wy.
        /// </summary>
        private readonly ArrowsGridParameters verticalStiffenerYForces = new ArrowsGridParameters
        {
            MaxArrowsCountX = 1,
            MaxArrowsCountY = 5,
            SpacingTypeX = SpacingType.ByLength,
            SpacingTypeY = SpacingType.ByLength,
            SpacingFactorX = 0.5,
            SpacingFactorY = 0.5,
            ArrowsAlignmentX = ArrowsAlignment.EdgeToEdge,
            ArrowsAlignmentY = ArrowsAlignment.Centered,
        };

        /// <summary>
        /// Fixed segments for the 2D depth marker, set once in the constructor.
        /// </summary>
        private readonly IList<Point3D[]> positiveWz2DBasePointsHorizontal;
        private readonly IList<Point3D[]> positiveWz2DBasePointsVertical;
        private readonly IList<Point3D[]> negativeWz2DBasePointsHorizontal;
        private readonly IList<Point3D[]> negativeWz2DBasePointsVertical;

        /// <summary>
        /// Pass-through arrow sizes so callers need not reach into ArrowGeometry.
        /// </summary>
        public int ArrowWidth => ArrowGeometry.ArrowWidth;
        public int ArrowTailLength => ArrowGeometry.ArrowTailLength;
        public int ArrowHeadLength => ArrowGeometry.ArrowHeadLength;

        /// <summary>
        /// Two-point segment parallel to Y from y = 0 to y = length, at the given X and Z offsets.
        /// </summary>
        private Point3D[] GetVerticalLine(double length, double offsetX, double offsetZ)
        {
            return new Point3D[]
            {
                new Point3D(offsetX, 0, offsetZ),
                new Point3D(offsetX, length, offsetZ),
            };
        }

        /// <summary>
        /// Two-point segment parallel to X from x = 0 to x = length, at the given Y and Z offsets.
        /// </summary>
        private Point3D[] GetHorizontalLine(double length, double offsetY, double offsetZ)
        {
            return new Point3D[]
            {
                new Point3D(0, offsetY, offsetZ),
                new Point3D(length, offsetY, offsetZ),
            };
        }

        /// <summary>
        /// Writes factor, direction, origin alignment and a simple head onto the given default
        /// parameters, then returns that same value. Origin alignment is Positive unless the caller
        /// passes another.
        /// </summary>
        private ArrowParameters GetArrowParameters(ArrowParameters defaultParameters, double factor, ArrowDirection direction, ArrowOriginAlignment originAlignment = ArrowOriginAlignment.Positive)
        {
            defaultParameters.Factor = factor;
            defaultParameters.Direction = direction;
            defaultParameters.OriginAlignment = originAlignment;
            defaultParameters.HeadType = HeadType.Simple;
            return defaultParameters;
        }

        /// <summary>
        /// Field and property initializers run before this body, so ArrowGeometry and its ArrowSide
        /// are ready to use here.
        /// </summary>
        public LineLoadGeometryFactory()
        {
            // A single segment from -ArrowSide to +ArrowSide on Y at the origin, which crosses a
            // member that runs along X.
            positiveWz2DBasePointsHorizontal = new List<Point3D[]>
            {
                new Point3D[]
                {
                    new Point3D(0, -ArrowGeometry.ArrowSide, 0),
                    new Point3D(0, ArrowGeometry.ArrowSide, 0)
                },
            };
            // Rotating 90 degrees about Z turns the segment so it lies along X, which crosses a
            // member that runs along Y.
            positiveWz2DBasePointsVertical = Clone(positiveWz2DBasePointsHorizontal).ToList();
            Rotate(positiveWz2DBasePointsVertical, EntityGeometryAxis.AxisZ, 90);
            negativeWz2DBasePointsHorizontal = Clone(positiveWz2DBasePointsHorizontal).ToList();
            negativeWz2DBasePointsVertical = Clone(positiveWz2DBasePointsVertical).ToList();
        }
    }
}
