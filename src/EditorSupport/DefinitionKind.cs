/*
 * Plate is member zero and so the enum's default; values are implicit, so each member's number is
 * its position, and inserting one renumbers every member below it.
 */
namespace EditorSupport
{
    /// <summary>
    /// The panels of the definitions window.
    /// </summary>
    internal enum DefinitionKind
    {
        Plate,
        Stiffener,
        Concrete,
        Rebar,
        PlateCrackingCoefficient,
        PlateDesignCriteria,
        StiffenerCrackingCoefficient,
        StiffenerDesignCriteria,
        Support,
        Spring,
        LoadCase,
        ServiceLoadCombination,
        UltimateLoadCombination,
    }
}
