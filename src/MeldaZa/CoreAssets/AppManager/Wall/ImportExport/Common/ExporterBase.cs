namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common
{
    /// <summary>
    /// Base of the keyword text exporters (grid, loads, load combinations).
    /// </summary>
    public abstract class ExporterBase
    {
    }
}
