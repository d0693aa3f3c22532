using WallInfrastructure;

namespace ShellContracts
{
    /// <summary>
    /// The view of the start page.
    /// </summary>
    internal interface IProjectsScopesMenuView : IPanelView
    {
    }
}
