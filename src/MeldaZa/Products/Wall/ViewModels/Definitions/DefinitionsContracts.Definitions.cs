namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    /// <summary>
    /// The contract the program registers PlatePanelViewModel under.
    /// </summary>
    internal interface IPanelCommands2
    {
    }

    /// <summary>
    /// The contract the program registers StiffenerPanelViewModel under.
    /// </summary>
    internal interface IPanelLifecycle
    {
    }

    /// <summary>
    /// The contract the program registers PlateDesignCriteriaPanelViewModel under.
    /// </summary>
    internal interface IPanelValidation
    {
    }

    /// <summary>
    /// The contract the program registers ReinforcementPanelViewModel under.
    /// </summary>
    internal interface IReinforcementDefinitionPanel
    {
    }

    /// <summary>
    /// The contract the program registers SupportsPanelViewModel under.
    /// </summary>
    internal interface ISupportsPanel
    {
    }

    /// <summary>
    /// The contract the program registers SpringPanelViewModel under.
    /// </summary>
    internal interface ISpringDefinitionPanel
    {
    }

    /// <summary>
    /// The contract the program registers PlateCrackingCoefficientPanelViewModel under.
    /// </summary>
    internal interface IPanelCommands
    {
    }

    /// <summary>
    /// The contract the program registers LoadCasePanelViewModel under.
    /// </summary>
    internal interface IDefinitionViewModel
    {
    }

    /// <summary>
    /// The contract the program registers ServiceLoadCombinationPanelViewModel under.
    /// </summary>
    internal interface ICommitableData
    {
    }

    /// <summary>
    /// The contract the program registers UltimateLoadCombinationPanelViewModel under.
    /// </summary>
    internal interface IUltimateLoadCombinationPanel
    {
    }

    /// <summary>
    /// The contract the program registers StiffenerDesignCriteriaPanelViewModel under.
    /// </summary>
    internal interface IStiffenerDesignCriteriaPanel
    {
    }
}
