using WallInfrastructure;

namespace MeldaZa.Products.Wall
{
    /// <summary>
    /// The contract the program registers PlatePanelView under.
    /// </summary>
    internal interface IPlatePanelView : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers PlateDesignCriteriaPanelView under.
    /// </summary>
    internal interface PlateDesignCriteriaPanelView2 : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers ReinforcementPanelView under.
    /// </summary>
    internal interface IReinforcementPanel : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers SpringPanelView under.
    /// </summary>
    internal interface ISpringPanel : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers ServiceLoadCombinationPanelView under.
    /// </summary>
    internal interface ILoadCombinationPanelView : IPanelView
    {
    }
}
