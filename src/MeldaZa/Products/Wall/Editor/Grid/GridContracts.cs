using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    /// <summary>
    /// The contract the program registers GridEditorScopePanelView under.
    /// </summary>
    internal interface IGridEditorScopePanelView : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers GridLinesEditorHorizontalView under.
    /// </summary>
    internal interface IGridLinesEditorHorizontalView : MeldaZa.Products.Wall.Views.Definitions.IDefinitionView
    {
    }

    /// <summary>
    /// The contract the program registers GridLinesEditorVerticalView under.
    /// </summary>
    internal interface IGridLinesEditorVerticalView : MeldaZa.Products.Wall.Views.Definitions.IDefinitionView
    {
    }

    /// <summary>
    /// The grid line table view of either direction.
    /// </summary>
    internal interface IGridLinesEditorView : MeldaZa.Products.Wall.Views.Definitions.IDefinitionView
    {
    }

    /// <summary>
    /// A grid line table of one direction as the grid panel drives it.
    /// </summary>
    internal interface IWallGridScopeContainer<TView>
    {
        TView View { get; }

        bool IsValid { get; }

        bool HasGridValidationErrors { get; }

        bool HasUncommittedErrors();

        void ActivatePanel(bool isShowingActivationMessage);

        void OnPanelDeactivated();

        void ClearSelectedItem();
    }
}
