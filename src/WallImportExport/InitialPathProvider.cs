namespace WallImportExport
{
    /// <summary>
    /// The folder the import and export file dialogs open in; it is updated after each successful
    /// import or export.
    /// </summary>
    internal abstract class InitialPathProvider
    {
        public abstract string InitialPathForImportExport { get; set; }
    }
}
