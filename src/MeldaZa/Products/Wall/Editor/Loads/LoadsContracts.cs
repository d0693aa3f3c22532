using WallInfrastructure;

namespace EditorContracts
{
    /// <summary>
    /// The contract the program registers LoadsEditorScopePanelView under.
    /// </summary>
    internal interface ILoadsPanelView : IPanelView
    {
    }
}
