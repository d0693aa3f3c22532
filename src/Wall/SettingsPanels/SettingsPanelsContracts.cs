namespace Wall.SettingsPanels
{
    /// <summary>
    /// The contract the program registers GridLinesPanel under.
    /// </summary>
    internal interface IGridLinesPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers ObjectsPanel under.
    /// </summary>
    internal interface IObjectsPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers GridsSettingsPanel under.
    /// </summary>
    internal interface IGridsSettingsPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
        double EdgeExtensionVertical { get; }

        double EdgeExtensionHorizontal { get; }
    }

    /// <summary>
    /// The contract the program registers GeneralViewSettingsPanel under.
    /// </summary>
    internal interface IGeneralViewSettingsPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers ReporterSettingsPanel under.
    /// </summary>
    internal interface IReporterSettingsPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }

    /// <summary>
    /// The contract the program registers DiagramColorsPanel under.
    /// </summary>
    internal interface IDiagramColorsPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }
}
