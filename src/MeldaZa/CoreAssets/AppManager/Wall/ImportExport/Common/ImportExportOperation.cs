namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common
{
    /// <summary>
    /// One import/export of a data type (grid, point loads, load combinations) through a text
    /// file; Import and Export return false when nothing was done.
    /// </summary>
    internal abstract class ImportExportOperation
    {
        /// <summary>
        /// When true, Import skips the confirmation prompt.
        /// </summary>
        public abstract bool SkipConfirmation { get; set; }

        public abstract bool Import();

        public abstract bool Export();
    }
}
