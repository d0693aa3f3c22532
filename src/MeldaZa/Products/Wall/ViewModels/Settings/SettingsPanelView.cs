using WallInfrastructure;

namespace MeldaZa.Products.Wall.ViewModels.Settings
{
    /// <summary>
    /// The startup defaults settings page, as its view model sees it.
    /// </summary>
    internal interface SettingsPanelView : IPanelView
    {
    }

    /// <summary>
    /// The units and precisions settings page, as its view model sees it.
    /// </summary>
    internal interface UnitsPanelView : IPanelView
    {
    }
}
