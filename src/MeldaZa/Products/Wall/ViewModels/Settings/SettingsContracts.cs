namespace MeldaZa.Products.Wall.ViewModels.Settings
{
    /// <summary>
    /// The contract the program registers SettingsWindowViewModel under.
    /// </summary>
    internal interface ISettingsWindowViewModel
    {
        SettingsOperation View { get; }

        void OpenPanel(SettingsPanelType? paneType);
    }
}
