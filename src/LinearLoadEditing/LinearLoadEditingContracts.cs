using LinearLoadEditing;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace EditorSupport
{
    /// <summary>
    /// The contract the program registers LinearLoadsViewModel under.
    /// </summary>
    internal interface ILinearLoadPanel : IViewHost<LinearLoadsView>, ILinearLoadsViewModel
    {
        DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }
    }

    /// <summary>
    /// The contract the program registers the line loads panel view under.
    /// </summary>
    internal interface LinearLoadsView : IPanelView
    {
        event System.EventHandler LoadCasesIsEnabledChanged;

        event System.EventHandler LoadsSelectionChanged;
    }
}
