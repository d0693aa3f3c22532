namespace SymbolGeometry
{
    public enum RenderType
    {
        /// <summary>
        /// None is 0, so a zero-initialised RenderType describes no geometry.
        /// </summary>
        None = 0,
        Point = 1,
        Line = 2,
        Polyline = 3,
        Arc = 4,
        Circle = 5,
        Rectangle = 6,
        Polygon = 7,
        Text = 8,
        Arrow = 9,
        Hatch = 10,
        Dimension = 11,
        Symbol = 12,
        ForceX = 13,
        ForceY = 14,
        ForceZ = 15,
        MomentX = 16,
        MomentY = 17,
        MomentZ = 18,
        ForceAndMomentX = 19,
        ForceAndMomentY = 20,
        ForceAndMomentZ = 21,
        Hinge = 22,
        RigidSmall = 23,
        RigidMedium = 24,
        RigidLarge = 25,
        Fixed = 26,
        Free = 27,
        Spring = 28,
        Top = 29,
        BearingFive = 30,
        BearingSeven = 31,
        BearingNine = 32,
        DisplacementX = 33,
        DisplacementY = 34,
        DisplacementZ = 35,
        RotationX = 36,
        RotationY = 37,
        RotationZ = 38,
    }
}
