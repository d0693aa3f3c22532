namespace Wall.SettingsPanels
{
    /// <summary>
    /// The contract the program registers GridLinesPanel under.
    /// </summary>
    internal interface IGridLinesPanel
    {
    }

    /// <summary>
    /// The contract the program registers ObjectsPanel under.
    /// </summary>
    internal interface IObjectsPanel
    {
    }

    /// <summary>
    /// The contract the program registers GridsSettingsPanel under.
    /// </summary>
    internal interface IGridsSettingsPanel
    {
    }

    /// <summary>
    /// The contract the program registers GeneralViewSettingsPanel under.
    /// </summary>
    internal interface IGeneralViewSettingsPanel
    {
    }

    /// <summary>
    /// The contract the program registers ReporterSettingsPanel under.
    /// </summary>
    internal interface IReporterSettingsPanel
    {
    }

    /// <summary>
    /// The contract the program registers DiagramColorsPanel under.
    /// </summary>
    internal interface IDiagramColorsPanel
    {
    }
}
