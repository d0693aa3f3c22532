using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Definitions
{
    /// <summary>
    /// A definitions panel view: the grid its view model edits the definitions in.
    /// </summary>
    internal interface IDefinitionView : IPanelView
    {
        BaseGridControl DefinitionGrid { get; }
    }

    /// <summary>
    /// The concrete definitions panel view.
    /// </summary>
    internal interface ConcretePanelView2 : IDefinitionView
    {
    }

    /// <summary>
    /// The stiffener definitions panel view.
    /// </summary>
    internal interface StiffenerPanelView2 : IDefinitionView
    {
    }

    /// <summary>
    /// The stiffener design criteria panel view.
    /// </summary>
    internal interface StiffenerDesignCriteriaPanelView2 : IDefinitionView
    {
    }

    /// <summary>
    /// The stiffener cracking coefficients panel view.
    /// </summary>
    internal interface StiffenerCrackingCoefficientPanel : IDefinitionView
    {
    }

    /// <summary>
    /// The plate cracking coefficients panel view.
    /// </summary>
    internal interface PlateCrackingCoefficientView : IDefinitionView
    {
    }

    /// <summary>
    /// The load cases panel view.
    /// </summary>
    internal interface DefinitionEditorArgs : IDefinitionView
    {
    }

    /// <summary>
    /// The supports panel view.
    /// </summary>
    internal interface ISupportsPanelView : IDefinitionView
    {
    }

    /// <summary>
    /// The ultimate load combinations panel view; like the service one, its load case columns
    /// follow the load cases.
    /// </summary>
    internal interface IDefinitionView2 : MeldaZa.Products.Wall.ILoadCombinationPanelView
    {
    }
}
