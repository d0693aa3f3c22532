using EditorSupport;
using PointLoadContexts;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers PointLoadsViewModel under.
    /// </summary>
    internal interface ILoadPanel : IViewHost<IPointLoadsView>, ILinearLoadsViewModel
    {
        DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }
    }
}
