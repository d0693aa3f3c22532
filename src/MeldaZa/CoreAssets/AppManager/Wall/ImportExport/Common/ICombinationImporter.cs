namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common
{
    /// <summary>
    /// Marks the keyword text importers (grid, loads, load combinations).
    /// </summary>
    public interface ICombinationImporter
    {
    }
}
