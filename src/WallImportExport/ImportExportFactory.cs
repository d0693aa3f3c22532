using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;

namespace EditorSupport
{
    /// <summary>
    /// Creates the import/export operations the import and export commands run, one per data type.
    /// </summary>
    internal abstract class ImportExportFactory
    {
        public abstract ImportExportOperation CreatePresentationGridDefinitionImportExport();

        public abstract ImportExportOperation CreatePresentationLoadsImportExport();

        public abstract ImportExportOperation CreatePresentationLoadCasesCombinationsImportExport();
    }
}
