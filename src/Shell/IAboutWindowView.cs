using VisualTree;
using WallInfrastructure;

namespace ShellContracts
{
    /// <summary>
    /// The About window.
    /// </summary>
    internal interface IAboutWindowView : IDockableHost
    {
    }
}
