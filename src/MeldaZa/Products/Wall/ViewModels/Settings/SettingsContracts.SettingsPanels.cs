namespace Wall.SettingsPanels
{
    /// <summary>
    /// The contract the program registers EngineeringStartupDefaultsPanelViewModel under.
    /// </summary>
    internal interface IStartupPanelViewModel
    {
    }

    /// <summary>
    /// The contract the program registers EngineeringUnitsAndPrecisionsPanelViewModel under.
    /// </summary>
    internal interface IUnitsPanelViewModel
    {
    }
}
