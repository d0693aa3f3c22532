using EditorSupport;
using Gui.Wall.Selection;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace LinearAreaLoads
{
    /// <summary>
    /// The contract the program registers LinearAreaLoadsViewModel under.
    /// </summary>
    internal interface ILinearAreaLoadPanel : IViewHost<ILinearAreaLoadsView>, ILinearLoadsViewModel
    {
        DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }
    }

    /// <summary>
    /// The contract the program registers LinearAreaLoadContext under: the linear area load editor
    /// shared by the loads panel, the plate properties panel and the linear area load tool.
    /// </summary>
    internal interface IAreaLoadEditor : IValidatable
    {
    }

    /// <summary>
    /// The contract the program registers the linear area loads panel view under.
    /// </summary>
    internal interface ILinearAreaLoadsView : IPanelView
    {
    }
}
