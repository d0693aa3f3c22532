/*
 * Builds polyline geometry for a point load's force and moment arrows, one piece per nonzero
 * component. An arrow's length factor is its component's magnitude divided by the largest
 * magnitude of its kind, and its direction follows the sign. Each arrow is scaled and then shifted
 * off the node by NodeSizeOffset: forces to the positive side of their axis, moments to the
 * negative side. In 2D the out-of-plane components become symbols: a circle or cross for Pz, and a
 * curved arrow around the node for Mz. Factor and Direction are written into the stored parameter
 * sets just before each arrow is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using devDept.Geometry;

using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads
{
    public sealed class PointLoadGeometryFactory : EntityGeometryFactory
    {
        private readonly ArrowParameters forceHorizontalParameters;
        private readonly ArrowParameters forceVerticalParameters;
        private readonly ArrowParameters forceDepthParameters;

        private readonly ArrowParameters momentHorizontalParameters;
        private readonly ArrowParameters momentVerticalParameters;
        private readonly ArrowParameters momentDepthParameters;

        /// <summary>
        /// Base size for the 2D symbols. Curved moment arrows run on a circle of radius circleSize
        /// * 2, which is 14.
        /// </summary>
        private const int circleSize = 7;

        /// <summary>
        /// Curved arrow layout in degrees: the head sits at plus or minus 70 degrees, the arc
        /// sweeps at most 140 degrees, and 15 degrees is taken off the head's tangent rotation.
        /// </summary>
        private const int rotatedArrowStartDeg = 70;
        private const int rotatedArrowLengthDeg = 140;
        private const int rotatedArrowHeadCorrectionDeg = 15;

        public static PointLoadGeometryFactory Instance { get; } = new PointLoadGeometryFactory();

        public LoadsArrowGeometryFactory ArrowGeometry { get; } = new LoadsArrowGeometryFactory();

        public PointLoadGeometryFactory()
        {
            // Moment parameters start from the same defaults as forces and then switch to a double
            // head and negative origin alignment; forces keep the defaults.
            forceHorizontalParameters = ArrowGeometry.DefaultHorizontalParameters;
            forceVerticalParameters = ArrowGeometry.DefaultVerticalParameters;
            forceDepthParameters = ArrowGeometry.DefaultDepthParameters;

            momentHorizontalParameters = ArrowGeometry.DefaultHorizontalParameters;
            momentVerticalParameters = ArrowGeometry.DefaultVerticalParameters;
            momentDepthParameters = ArrowGeometry.DefaultDepthParameters;

            // default head type for moments
            momentHorizontalParameters.HeadType = HeadType.DoubleComplex;
            momentVerticalParameters.HeadType = HeadType.DoubleComplex;
            momentDepthParameters.HeadType = HeadType.DoubleComplex;

            // specific origin placement for moments
            momentHorizontalParameters.OriginAlignment = ArrowOriginAlignment.Negative;
            momentVerticalParameters.OriginAlignment = ArrowOriginAlignment.Negative;
            momentDepthParameters.OriginAlignment = ArrowOriginAlignment.Negative;
        }

        public IEnumerable<InvariantScreenSizeGeometry> GetForceArrows(PointLoadSharedRenderData sharedRenderData, PointLoadRenderData renderData)
        {
            // Example: Px = -5 with MaxAbsForceValue 10 gives factor 0.5 and a negative-pointing
            // arrow, shifted NodeSizeOffset along +X. A zero component yields nothing.
            if (Math.Abs(renderData.Px) > 0)
            {
                var forceXGeometry = GetGeometry(forceHorizontalParameters, renderData.Px, sharedRenderData.MaxAbsForceValue, sharedRenderData.Scale,
                    new Point3D(sharedRenderData.NodeSizeOffset, 0, 0));
                yield return new InvariantScreenSizeGeometry(forceXGeometry);
            }

            if (Math.Abs(renderData.Py) > 0)
            {
                var forceYGeometry = GetGeometry(forceVerticalParameters, renderData.Py, sharedRenderData.MaxAbsForceValue, sharedRenderData.Scale,
                    new Point3D(0, sharedRenderData.NodeSizeOffset, 0));
                yield return new InvariantScreenSizeGeometry(forceYGeometry);
            }

            if (Math.Abs(renderData.Pz) > 0)
            {
                if (sharedRenderData.Is2D)
                {
                    // In 2D, Pz is drawn as a symbol at the node: a full circle when positive, a
                    // cross of size 14 when negative. Its size does not depend on the load
                    // magnitude, and it gets no node offset.
                    var forceZGeometry = (renderData.Pz > 0
                        ? new List<Point3D[]> { CreateCutCircle(circleSize, circleSize, 30, 360).ToArray() }
                        : CreateCross(14).ToList());
                    ScaleAndTranslate(forceZGeometry, sharedRenderData.Scale, new Point3D(0, 0, 0));
                    yield return new InvariantScreenSizeGeometry(forceZGeometry);
                }
                else
                {
                    var forceZGeometry = GetGeometry(forceDepthParameters, renderData.Pz, sharedRenderData.MaxAbsForceValue, sharedRenderData.Scale,
                        new Point3D(0, 0, sharedRenderData.NodeSizeOffset));
                    yield return new InvariantScreenSizeGeometry(forceZGeometry);
                }
            }
        }

        public IEnumerable<InvariantScreenSizeGeometry> GetMomentArrows(PointLoadSharedRenderData sharedRenderData, PointLoadRenderData renderData)
        {
            // Moments use -NodeSizeOffset, which places them on the opposite side of each axis
            // from the force arrows.
            if (Math.Abs(renderData.Mx) > 0)
            {
                var momentXGeometry = GetGeometry(momentHorizontalParameters, renderData.Mx, sharedRenderData.MaxAbsMomentValue, sharedRenderData.Scale,
                    new Point3D(-sharedRenderData.NodeSizeOffset, 0, 0));
                yield return new InvariantScreenSizeGeometry(momentXGeometry);
            }

            if (Math.Abs(renderData.My) > 0)
            {
                var momentYGeometry = GetGeometry(momentVerticalParameters, renderData.My, sharedRenderData.MaxAbsMomentValue, sharedRenderData.Scale,
                    new Point3D(0, -sharedRenderData.NodeSizeOffset, 0));
                yield return new InvariantScreenSizeGeometry(momentYGeometry);
            }

            if (Math.Abs(renderData.Mz) > 0)
            {
                if (sharedRenderData.Is2D)
                {
                    // In 2D, Mz becomes a curved arrow whose sweep grows with its share of
                    // MaxAbsMomentValue. Positive values turn counterclockwise, negative ones
                    // clockwise.
                    var factor = Math.Abs(renderData.Mz / sharedRenderData.MaxAbsMomentValue);

                    var momentZGeometry = (renderData.Mz > 0
                        ? GetRotatedArrowCounterClockwise(factor)
                        : GetRotatedArrowClockwise(factor)).ToList();

                    ScaleAndTranslate(momentZGeometry, sharedRenderData.Scale, new Point3D(0, 0, 0));

                    yield return new InvariantScreenSizeGeometry(momentZGeometry);
                }
                else
                {
                    var momentZGeometry = GetGeometry(momentDepthParameters, renderData.Mz, sharedRenderData.MaxAbsMomentValue, sharedRenderData.Scale,
                        new Point3D(0, 0, -sharedRenderData.NodeSizeOffset));
                    yield return new InvariantScreenSizeGeometry(momentZGeometry);
                }
            }
        }

        /// <summary>
        /// Gives the length a horizontal force arrow would have for this factor. The factor stays
        /// in forceHorizontalParameters until the next arrow is built.
        /// </summary>
        public double GetLoadArrowLength(double factor)
        {
            forceHorizontalParameters.Factor = factor;
            return ArrowGeometry.GetScaledArrowLength(forceHorizontalParameters);
        }

        /// <summary>
        /// Same as GetLoadArrowLength, but measured with the moment parameters and their double
        /// head.
        /// </summary>
        public double GetMomentArrowLength(double factor)
        {
            momentHorizontalParameters.Factor = factor;
            return ArrowGeometry.GetScaledArrowLength(momentHorizontalParameters);
        }

        private void ScaleAndTranslate(IEnumerable<Point3D[]> geometry, double scale, Point3D offset)
        {
            // Scaling is skipped when scale is within 0.001 of 1. Scaling runs before the shift,
            // so the offset itself is never scaled.
            if (Math.Abs(scale - 1) > 0.001)
            {
                Scale(geometry, scale, scale, scale);
            }
            Translate(geometry, offset.X, offset.Y, offset.Z);
        }

        private IEnumerable<Point3D[]> GetGeometry(ArrowParameters defaultParameters, double forceValue, double maxAbsValue, double scale, Point3D offset)
        {
            // The parameter set passed in is modified in place, so the stored field keeps this
            // factor and direction afterwards.
            defaultParameters.Factor = Math.Abs(forceValue / maxAbsValue);
            defaultParameters.Direction = forceValue > 0 ? ArrowDirection.Positive : ArrowDirection.Negative;

            var geometry = ArrowGeometry.GetArrowGeometry(defaultParameters).ToList();

            ScaleAndTranslate(geometry, scale, offset);

            return geometry;
        }

        private IEnumerable<Point3D[]> GetRotatedArrowClockwise(double factor)
        {
            IList<Point3D[]> retVal = new List<Point3D[]>();

            // Converts the arrowhead's length into the angle it spans on the radius-14 arc, 360 ×
            // length / (2π × 14). For example, a head 4 units long spans about 16.4 degrees.
            var headLength = 360 * (ArrowGeometry.GetArrowHeadLength(HeadType.Complex) / (2 * Math.PI * 14));

            // The sweep equals the head's angle at factor 0 and reaches the full 140 degrees at
            // factor 1, so even the shortest arc leaves room for the head. With a 10-degree head
            // and factor 0.5 it is 130 × 0.5 + 10 = 75 degrees.
            var cutDeg = (rotatedArrowLengthDeg - headLength) * factor + headLength;

            retVal.Add(CreateCutCircle(circleSize * 2, circleSize * 2, -rotatedArrowStartDeg, cutDeg).ToArray());

            var rotatedArrow = ArrowGeometry.GetArrowHeadGeometry(HeadType.Complex, -ArrowGeometry.GetArrowHeadLength(HeadType.Complex)).ToList();

            // The head is turned by -70 - 90 + 15 = -145 degrees, the tangent at -70 degrees plus
            // the correction. It is then moved onto the circle at -70 degrees using cos and sin
            // times 14.
            Rotate(rotatedArrow, EntityGeometryAxis.AxisZ, -rotatedArrowStartDeg - 90 + rotatedArrowHeadCorrectionDeg);

            var offsetX = circleSize * 2 * Math.Cos(GeometryHelper.DegreesToRadians(-rotatedArrowStartDeg));
            var offsetY = circleSize * 2 * Math.Sin(GeometryHelper.DegreesToRadians(-rotatedArrowStartDeg));

            Translate(rotatedArrow, offsetX, offsetY, 0);

            retVal.AddRange(rotatedArrow);

            return retVal;
        }

        private IEnumerable<Point3D[]> GetRotatedArrowCounterClockwise(double factor)
        {
            IList<Point3D[]> retVal = new List<Point3D[]>();

            var headLength = 360 * (ArrowGeometry.GetArrowHeadLength(HeadType.Complex) / (2 * Math.PI * 14));

            // Mirrors the clockwise arrow: the arc is passed 70 minus the sweep as its start and
            // the sweep as its end. The head is turned by 145 degrees and placed at +70 degrees.
            var startDeg = rotatedArrowStartDeg - ((rotatedArrowLengthDeg - headLength) * factor + headLength);
            var endDeg = (rotatedArrowLengthDeg - headLength) * factor + headLength;

            retVal.Add(CreateCutCircle(circleSize * 2, circleSize * 2, startDeg, endDeg).ToArray());

            var rotatedArrow = ArrowGeometry.GetArrowHeadGeometry(HeadType.Complex, -ArrowGeometry.GetArrowHeadLength(HeadType.Complex)).ToList();

            Rotate(rotatedArrow, EntityGeometryAxis.AxisZ, rotatedArrowStartDeg + 90 - rotatedArrowHeadCorrectionDeg);

            var offsetX = circleSize * 2 * Math.Cos(GeometryHelper.DegreesToRadians(rotatedArrowStartDeg));
            var offsetY = circleSize * 2 * Math.Sin(GeometryHelper.DegreesToRadians(rotatedArrowStartDeg));

            Translate(rotatedArrow, offsetX, offsetY, 0);

            retVal.AddRange(rotatedArrow);

            return retVal;
        }
    }
}
