namespace ValidationMetadata
{
    /// <summary>
    /// The kind of model item a validation message is about.
    /// </summary>
    public enum ItemType
    {
        Concrete,
        Reinforcement,
        Plate,
        PlateDesignCriteria,
        PlateCrackingCoefficient,
        Stiffener,
        StiffenerDesignCriteria,
        StiffenerCrackingCoefficient,
        Spring,
        Supports,
        LoadCase,
        ServiceLoadCombo,
        UltimateLoadCombo,
        LineLoad,
        PointLoad,
        UniformAreaLoad,
        LinearAreaLoad,
        Stiffeners,
        Plates,
        Nodes,
        Mesh,
        LoadCombination
    }
}
