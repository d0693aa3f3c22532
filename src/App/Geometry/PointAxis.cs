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
        Outward = 4,

        // Deformation directions of the result contours and diagrams.
        None,
        X,
        Y,
        Z,
        Xyz,
        // Dxyz contours move points by a vector: the work unit builds a ContourResult for them
        // and the combined displacement renderer draws it.
        Undeformed = Xyz,
        DeformedContourLocal = Xyz,
        Support,
        Tangential,
        Vertical,
        Displacement = Xyz
    }
}
