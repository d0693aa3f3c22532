using MeldaZa.CoreAssets.GUI.Framework;
using WallInfrastructure;

namespace LegacyImport
{
    /// <summary>
    /// The view of the legacy import dialog: a window shown modally over its owner.
    /// </summary>
    internal interface ProjectModel : IPanelView, IWindow
    {
    }
}
