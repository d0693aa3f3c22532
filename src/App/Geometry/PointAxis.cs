namespace App.Geometry
{
    /// <summary>
    /// Direction along which IPointMover shifts a point.
    /// </summary>
    internal enum PointAxis
    {
        Normal = 0,
        Tangent = 1,
        Binormal = 2,
        Inward = 3,
        Outward = 4
    }
}
