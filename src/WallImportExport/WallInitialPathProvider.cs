namespace WallImportExport
{
    /// <summary>
    /// Remembers the import/export folder for the session; empty until the first import or export.
    /// </summary>
    internal sealed class WallInitialPathProvider : InitialPathProvider
    {
        public override string InitialPathForImportExport { get; set; } = string.Empty;
    }
}
