using App.Diagrams;
using MeldaZa.Products.Wall.Editor.Restraints;
using WallInfrastructure;
using EditorContracts;

namespace App.Restraints.Editors
{
    /// <summary>
    /// The contract the program registers RestraintsPanelViewModel under.
    /// </summary>
    internal interface IRestraintsPanelViewModel : IScopeViewModel<RestraintsPanelView>, IViewHost<RestraintsPanelView>, IPanelViewModel
    {
        bool IsViewCreated { get; }
    }

    /// <summary>
    /// The contract the program registers RestraintsEditorScope under.
    /// </summary>
    internal interface RestraintsScope : IEditorScope
    {
    }
}
