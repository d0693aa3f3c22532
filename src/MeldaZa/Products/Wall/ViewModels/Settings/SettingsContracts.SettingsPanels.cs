namespace Wall.SettingsPanels
{
    /// <summary>
    /// The contract the program registers EngineeringStartupDefaultsPanelViewModel under.
    /// </summary>
    internal interface IStartupPanelViewModel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers EngineeringUnitsAndPrecisionsPanelViewModel under.
    /// </summary>
    internal interface IUnitsPanelViewModel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }
}
