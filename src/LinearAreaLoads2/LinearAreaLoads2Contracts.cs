using EditorSupport;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace LinearAreaLoads2
{
    /// <summary>
    /// The contract the program registers LinearAreaLoadsViewModel under.
    /// </summary>
    internal interface ILinearAreaLoadPanel : IViewHost<ILinearAreaLoadsView>, ILinearLoadsViewModel
    {
        DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }
    }

    /// <summary>
    /// The contract the program registers the linear area loads panel view under.
    /// </summary>
    internal interface ILinearAreaLoadsView : IPanelView
    {
    }
}
