namespace ContourEngine
{
    /// <summary>
    /// Result family a contour shows: the envelope (service displacements and the design's
    /// reinforcement), or one service or ultimate combination. The tree's envelope items are
    /// None, the same as Envelope; Design is an ultimate combination, indexed after the service
    /// ones.
    /// </summary>
    public enum ContourSelectionType
    {
        None,
        Envelope = None,
        Service,
        Ultimate,
        Design = Ultimate
    }

    /// <summary>
    /// Quantity shown for one combination. Dx to Dz stay contiguous (range tests rely on it).
    /// </summary>
    public enum ContourQuantityType
    {
        Dx,
        Dy,
        Dz,
        Dxyz,
        Nxx,
        Nyy,
        Nxy,
        Mxx,
        Myy,
        Mxy,
        ReinfCrackingWithCrackWidth,
        ReinfCrackingWithLimitingStress
    }

    /// <summary>
    /// Quantity shown for an envelope. DxPositive to DzNegative stay contiguous (range tests rely on it).
    /// </summary>
    public enum DirectionalContourType
    {
        DxPositive,
        DxNegative,
        DyPositive,
        DyNegative,
        DzPositive,
        DzNegative,
        AsX,
        AsY
    }

    /// <summary>
    /// Displacement component a deformed contour is drawn on; None keeps the selection as it is.
    /// </summary>
    public enum DxyzBaseContour
    {
        None,
        Dx,
        Dy,
        Dz
    }
}
