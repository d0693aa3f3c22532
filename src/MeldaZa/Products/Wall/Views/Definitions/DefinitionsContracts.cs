using System.Collections.Generic;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Views.Definitions;
using WallInfrastructure;

namespace MeldaZa.Products.Wall
{
    /// <summary>
    /// The contract the program registers PlatePanelView under.
    /// </summary>
    internal interface IPlatePanelView : IDefinitionView
    {
    }

    /// <summary>
    /// The contract the program registers PlateDesignCriteriaPanelView under.
    /// </summary>
    internal interface PlateDesignCriteriaPanelView2 : IDefinitionView
    {
    }

    /// <summary>
    /// The contract the program registers ReinforcementPanelView under.
    /// </summary>
    internal interface IReinforcementPanel : IDefinitionView
    {
    }

    /// <summary>
    /// The contract the program registers SpringPanelView under.
    /// </summary>
    internal interface ISpringPanel : IDefinitionView
    {
    }

    /// <summary>
    /// The contract the program registers ServiceLoadCombinationPanelView under.
    /// </summary>
    internal interface ILoadCombinationPanelView : IDefinitionView
    {
        bool CheckIfShouldUpdateColumns(IList<LoadCaseDefinitionModel> loadCaseDefinitions);

        void UpdateColumns(IList<LoadCaseDefinitionModel> loadCaseDefinitions);
    }
}
