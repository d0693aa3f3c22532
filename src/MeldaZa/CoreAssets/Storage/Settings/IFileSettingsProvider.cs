namespace MeldaZa.CoreAssets.Storage.Settings
{
    /// <summary>
    /// Marks a settings provider that keeps its settings in a file.
    /// </summary>
    public interface IFileSettingsProvider
    {
    }
}
