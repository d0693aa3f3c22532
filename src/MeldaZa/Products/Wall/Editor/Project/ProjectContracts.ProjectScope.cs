using WallInfrastructure;

namespace ProjectScope
{
    /// <summary>
    /// The contract the program registers ProjectScopeDisplayOptionsView under.
    /// </summary>
    internal interface IProjectDisplayOptionsView : IPanelView
    {
    }
}
