using WallInfrastructure;

namespace EditorContracts
{
    /// <summary>
    /// The contract the program registers ModelDisplayEditorScopePanelView under.
    /// </summary>
    internal interface IModelDisplayView : IPanelView
    {
    }
}
