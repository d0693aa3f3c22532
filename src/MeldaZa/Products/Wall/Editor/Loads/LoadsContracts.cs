using WallInfrastructure;

namespace jo
{
    /// <summary>
    /// The contract the program registers LoadsEditorScopePanelView under.
    /// </summary>
    internal interface ILoadsPanelView : IPanelView
    {
    }
}
