using MeldaZa.CoreAssets.Wall.Core.Core.App;
using WallInfrastructure;

namespace DraftingSettingsViews
{
    /// <summary>
    /// The Coordinates page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsCoordinatesView : IPanelView
    {
    }

    internal sealed class DraftingSettingsCoordinatesView : BaseView, IDraftingSettingsCoordinatesView, VisualTree.IDockLayoutHost
    {
    }

    /// <summary>
    /// The DrawingGrid page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsDrawingGridView : IPanelView
    {
    }

    internal sealed class DraftingSettingsDrawingGridView : BaseView, IDraftingSettingsDrawingGridView, VisualTree.IDockLayoutHost
    {
    }

    /// <summary>
    /// The DynamicInput page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsDynamicInputView : IPanelView
    {
    }

    internal sealed class DraftingSettingsDynamicInputView : BaseView, IDraftingSettingsDynamicInputView, VisualTree.IDockLayoutHost
    {
    }

    /// <summary>
    /// The ObjectSnap page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsObjectSnapView : IPanelView
    {
    }

    internal sealed class DraftingSettingsObjectSnapView : BaseView, IDraftingSettingsObjectSnapView, VisualTree.IDockLayoutHost
    {
    }

    /// <summary>
    /// The Snap page of the drafting settings.
    /// </summary>
    internal interface IDraftingSettingsSnapView : IPanelView
    {
    }

    internal sealed class DraftingSettingsSnapView : BaseView, IDraftingSettingsSnapView, VisualTree.IDockLayoutHost
    {
    }
}
