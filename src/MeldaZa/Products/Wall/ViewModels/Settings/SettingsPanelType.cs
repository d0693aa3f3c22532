/*
 * Names the settings panels, grouped by prefix into general, colors and engineering pages.
 */
namespace MeldaZa.Products.Wall.ViewModels.Settings
{
    enum SettingsPanelType
    {
        GeneralOptions,
        GeneralReports,
        GeneralGrid,
        ColorsObjects,
        ColorsGrids,
        ColorsDiagrams,
        EngineeringUnitsAndPrecisions,
        EngineeringStartupDefaults
    }
}
