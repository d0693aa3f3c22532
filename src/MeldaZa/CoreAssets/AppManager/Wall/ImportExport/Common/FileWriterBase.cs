namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common
{
    /// <summary>
    /// Base of the writers of the keyword text files.
    /// </summary>
    internal abstract class FileWriterBase
    {
    }
}
