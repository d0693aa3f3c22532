namespace MeldaZa.Products.Wall
{
    /// <summary>
    /// The contract the program registers PlatePanelView under.
    /// </summary>
    internal interface IPlatePanelView
    {
    }

    /// <summary>
    /// The contract the program registers PlateDesignCriteriaPanelView under.
    /// </summary>
    internal interface PlateDesignCriteriaPanelView2
    {
    }

    /// <summary>
    /// The contract the program registers ReinforcementPanelView under.
    /// </summary>
    internal interface IReinforcementPanel
    {
    }

    /// <summary>
    /// The contract the program registers SpringPanelView under.
    /// </summary>
    internal interface ISpringPanel
    {
    }

    /// <summary>
    /// The contract the program registers ServiceLoadCombinationPanelView under.
    /// </summary>
    internal interface ILoadCombinationPanelView
    {
    }
}
