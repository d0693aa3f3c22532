using WallInfrastructure;

namespace Wall.SettingsPanels
{
    /// <summary>
    /// The grid line colours page, as its view model sees it.
    /// </summary>
    internal interface GridLinesSettingsItem : IPanelView
    {
    }

    /// <summary>
    /// The object colours page, as its view model sees it.
    /// </summary>
    internal interface ObjectsSettingsItem : IPanelView
    {
    }

    /// <summary>
    /// The diagram colours page, as its view model sees it.
    /// </summary>
    internal interface DiagramsSettingsItem : IPanelView
    {
    }

    /// <summary>
    /// The grids page, as its view model sees it.
    /// </summary>
    internal interface GridsSettingsData : IPanelView
    {
    }

    /// <summary>
    /// The general options page, as its view model sees it.
    /// </summary>
    internal interface GeneralViewSettingsData : IPanelView
    {
    }
}
