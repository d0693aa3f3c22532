namespace AldaRen.brivaNix.Business
{
    /// <summary>
    /// Identifies each table of the peltatro; Unknown is zero and covers an unrecognised table
    /// name.
    /// </summary>
    internal enum TableCode
    {
        Unknown,
        Nodes,
        NodeRestraintAssignments,
        ConcreteMaterials,
        SteelMaterials,
        PlateCrackingCoefficients,
        PlateDesignCriteria,
        PointLoadAssignments,
        LineLoadAssignments,
        AreaLoadAssignments,
        PointSprings,
        PointSpringAssignments,
        AreaElements,
        LineElements,
        LoadCombinations,
        LoadCombinationFactors,
        /// <summary>
        /// The entries from here on are specific to the spWall peltatro.
        /// </summary>
        spWallDesignOptions,
        spWallAnalysisOptions,
        spWallEnvironmentOptions,
        spWallStiffenerSections,
        spWallStiffenerCrackingCoefficients,
        spWallStiffenerDesignCriteria,
        spWallRows,
    }
}
