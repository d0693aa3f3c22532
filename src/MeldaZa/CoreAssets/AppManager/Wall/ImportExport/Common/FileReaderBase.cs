namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common
{
    /// <summary>
    /// Base of the readers of the keyword text files.
    /// </summary>
    internal abstract class FileReaderBase
    {
    }
}
