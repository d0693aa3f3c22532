using MeldaZa.Products.Wall.Core.Services;

namespace ImportExportCommands
{
    /// <summary>
    /// The import and export commands of the shell and the grid editor; each returns false when
    /// nothing was imported or exported.
    /// </summary>
    internal abstract class CommandBase
    {
        public abstract bool ImportByType(ImportType importType);

        public abstract bool ExportByType(ExportType exportType);

        public bool __n7eb56f6a04ee3712846f0ff3(ImportType importType) => ImportByType(importType);

        public bool __n5231dc16fb3060693a5925ee(ExportType exportType) => ExportByType(exportType);
    }
}
