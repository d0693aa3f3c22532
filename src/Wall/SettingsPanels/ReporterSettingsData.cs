using WallInfrastructure;

namespace Wall.SettingsPanels
{
    /// <summary>The view of the report diagram options panel.</summary>
    internal interface ReporterSettingsData : IPanelView
    {
    }
}
