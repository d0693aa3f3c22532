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
    }
}
