/*
 * Converts a snap result to a nullable 3D point, giving null when the result itself is null.
 */
namespace GeometryCalculations
{
    using MeldaZa.CoreAssets.Infrastructure.Data;

    internal static class Point3DExtensions
    {
        public static Point3D? AsNullablePoint3D(this SnapToPointResult2 result)
        {
            if (result == null)
            {
                return (Point3D?)null;
            }

            return result.Point;
        }
    }
}
