using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Grids;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using System;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using LoadCombinationExport;

namespace GridFiles
{
    static class WallGridFiles
    {
        public static IOperationResult ExportToFile(WallStorageModel wallSM, string path)
        {
            // Any exception becomes a failed result with its message instead of propagating to the
            // caller.
            try
            {
                GridExporter exporter = new GridExporter();
                CommandBuilder context = new CommandBuilder();
                string fileContent = exporter.Export(context, wallSM);

                FileWriter manager = new FileWriter();
                // A write that returns false is reported as a failed result.
                if (!manager.TryWriteFile(path, fileContent))
                    return new ImportResult() { Error = "Could not write the grid file." };

                return new ImportResult() { Success = true };
            }
            catch (Exception ex)
            {
                return new ImportResult() { Error = ex.Message };
            }
        }

        public static IOperationResult ImportFromFile(WallStorageModel wallSM, string path)
        {
            try
            {
                FileReader fileReader = new FileReader();
                string fileContent = fileReader.ReadFileText(path);

                GridImporter gridImporter = new GridImporter();
                // The importer's own result is returned, so parse errors and the nothing-to-import
                // case reach the caller unchanged.
                return gridImporter.Import(fileContent, wallSM);
            }
            catch (Exception ex)
            {
                return new ImportResult() { Error = ex.Message };
            }
        }
    }
}
