using WallInfrastructure;

namespace ShellContracts
{
    /// <summary>
    /// The left panel of the main window.
    /// </summary>
    internal interface IEditorView : IPanelView
    {
    }
}
