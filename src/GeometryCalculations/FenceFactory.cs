/*
 * Builds long axis-aligned fence segments through a point so that they span the whole workspace
 * with room to spare, and measures pairs of them. The horizontal and vertical builders pad the
 * workspace box on both sides along the fence axis by its larger dimension. They also reach at
 * least 100 units past the point, so a point outside the box is still covered. Only X and Y of the
 * point are used. GetFenceHalfLength takes one fence of each kind and returns half the longer
 * one's length.
 */
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Geometry.Helpers;

namespace GeometryCalculations
{
    internal static class FenceFactory
    {
        private const double FenceMargin = 100.0;

        public static MeldaZa.CoreAssets.Geometry.Data.SegmentData CreateHorizontalFence(
          MeldaZa.CoreAssets.Infrastructure.Data.Point3D point,
          MeldaZa.CoreAssets.Geometry.Data.BoundingBoxData workspaceSize)
        {
            CoreUtilities.Guard.RequireNotNull(
                workspaceSize,
                "workspaceSize",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{FADA114A-5635-48D4-A66D-C30BCDF49754}");
            // Both builders pad by the same value, the larger of width and height, so for one box
            // the horizontal and vertical fences get the same padding.
            var max = System.Math.Max(workspaceSize.Width, workspaceSize.Height);
            var num1 = workspaceSize.MinX - max;
            var num2 = workspaceSize.MaxX + max;
            // Example: MinX 0, MaxX 50, Width 50 and Height 20 give padding 50 and a span of -50
            // to 100. For point.X 120, minX is min(-50, 20) = -50 and maxX is pushed to 220, so
            // the point keeps at least 100 units on each side.
            var minX = System.Math.Min(num1, point.X - 100.0);
            var maxX = System.Math.Max(num2, point.X + 100.0);
            return new MeldaZa.CoreAssets.Geometry.Data.SegmentData(
                new MeldaZa.CoreAssets.Infrastructure.Data.Point(minX, point.Y),
                new MeldaZa.CoreAssets.Infrastructure.Data.Point(maxX, point.Y));
        }

        public static MeldaZa.CoreAssets.Geometry.Data.SegmentData CreateVerticalFence(
          MeldaZa.CoreAssets.Infrastructure.Data.Point3D point,
          MeldaZa.CoreAssets.Geometry.Data.BoundingBoxData workspaceSize)
        {
            CoreUtilities.Guard.RequireNotNull(
                workspaceSize,
                "workspaceSize",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{756751F6-3993-469B-8BAE-E407DAC77A1B}");
            var max = System.Math.Max(workspaceSize.Width, workspaceSize.Height);
            var num1 = workspaceSize.MinY - max;
            var num2 = workspaceSize.MaxY + max;
            // Same rule along Y. Both ends keep point.X, so the fence is vertical through the
            // point.
            var y = System.Math.Min(num1, point.Y - 100.0);
            var maxY = System.Math.Max(num2, point.Y + 100.0);
            return new MeldaZa.CoreAssets.Geometry.Data.SegmentData(
                new MeldaZa.CoreAssets.Infrastructure.Data.Point(point.X, y),
                new MeldaZa.CoreAssets.Infrastructure.Data.Point(point.X, maxY));
        }

        public static double GetFenceHalfLength(
            MeldaZa.CoreAssets.Geometry.Data.SegmentData horizontalFenceData,
            MeldaZa.CoreAssets.Geometry.Data.SegmentData verticalFenceData)
        {
            CoreUtilities.Guard.RequireNotNull(
                horizontalFenceData,
                "horizontalFenceData",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{5BD94959-CDA4-45A2-BD85-2A8F157F07DB}");
            CoreUtilities.Guard.RequireNotNull(
                verticalFenceData,
                "verticalFenceData",
                MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry,
                "{2EE27404-6BBC-4C7B-B3E8-479B8A8EC60E}");

            var num1 = MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetDistance(horizontalFenceData.StartPoint, horizontalFenceData.EndPoint);
            var num2 = MeldaZa.CoreAssets.Geometry.Helpers.GeometryHelper.GetDistance(verticalFenceData.StartPoint, verticalFenceData.EndPoint);
            // Half of the longer fence; for example, lengths 270 and 150 give 135.
            return (num1 > num2 ? num1 : num2) / 2.0;
        }
    }
}
