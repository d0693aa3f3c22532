namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    /// <summary>
    /// The contract the program registers PlatePanelViewModel under.
    /// </summary>
    internal interface IPanelCommands2 : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers StiffenerPanelViewModel under.
    /// </summary>
    internal interface IPanelLifecycle : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
        MeldaZa.Products.Wall.Model.Entities.Definitions.StiffenerDefinitionModel SelectedItem { get; }
    }

    /// <summary>
    /// The contract the program registers PlateDesignCriteriaPanelViewModel under.
    /// </summary>
    internal interface IPanelValidation : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
        MeldaZa.Products.Wall.Model.Entities.Definitions.PlateDesignCriteriaDefinitionModel SelectedItem { get; }

        EditorSupport.IWallProjectContext Project { get; }
    }

    /// <summary>
    /// The contract the program registers ReinforcementPanelViewModel under.
    /// </summary>
    internal interface IReinforcementDefinitionPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers SupportsPanelViewModel under.
    /// </summary>
    internal interface ISupportsPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers SpringPanelViewModel under.
    /// </summary>
    internal interface ISpringDefinitionPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers PlateCrackingCoefficientPanelViewModel under.
    /// </summary>
    internal interface IPanelCommands : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers LoadCasePanelViewModel under.
    /// </summary>
    internal interface IDefinitionViewModel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers ServiceLoadCombinationPanelViewModel under.
    /// </summary>
    internal interface ICommitableData : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers UltimateLoadCombinationPanelViewModel under.
    /// </summary>
    internal interface IUltimateLoadCombinationPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers StiffenerDesignCriteriaPanelViewModel under.
    /// </summary>
    internal interface IStiffenerDesignCriteriaPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
        MeldaZa.Products.Wall.Model.Entities.Definitions.StiffenerDesignCriteriaDefinitionModel SelectedItem { get; }
    }
}
