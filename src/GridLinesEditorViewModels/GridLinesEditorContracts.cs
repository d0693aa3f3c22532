using App.Diagrams;
using GridLinesEditorViewModels;
using WallInfrastructure;

namespace EditorContracts
{
    /// <summary>
    /// The view of the grid-lines editor panel.
    /// </summary>
    internal interface IGridLinesEditorMainView : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers GridLinesEditorMainViewModel under: the grid panel of
    /// the grid scope.
    /// </summary>
    internal interface ScopePanelViewModel : IScopeViewModel<IGridLinesEditorMainView>, IViewHost<IGridLinesEditorMainView>, IPanelViewModel
    {
        bool IsViewCreated { get; }

        /// <summary>True when either grid editor has validation errors or errors in an uncommitted edit.</summary>
        bool HasErrors();

        void ExecuteGridLineAction(GridLineAction action);

        bool IsGridLineActionEnabled(GridLineAction action);
    }
}
