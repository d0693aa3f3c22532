using WallInfrastructure;

namespace ShellContracts
{
    /// <summary>
    /// The ribbon of the main window, bound to the shell view model.
    /// </summary>
    internal interface IRibbonView : IPanelView
    {
    }
}
