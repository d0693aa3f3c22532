/*
 * Moves wall grid data between a WallStorageModel and a file. Export turns the model's grid into
 * text through a GridExporter and writes that text to the path. Import reads the file text and
 * hands it to a GridImporter, which replaces the model's grid lines. Both methods catch any
 * exception and return its message in an ImportResult instead of throwing.
 */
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
            try
            {
                GridExporter exporter = new GridExporter();
                CommandBuilder context = new CommandBuilder();
                string fileContent = exporter.Export(context, wallSM);

                FileWriter manager = new FileWriter();
                // Success reflects the value returned by TryWriteFile.
                var written = manager.TryWriteFile(path, fileContent);

                // If the write reports failure, this result carries no Error message, unlike the
                // exception path below.
                return new ImportResult() { Success = written };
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
                // The importer's result is returned unchanged, so parse failures and empty grids
                // come back as results rather than exceptions.
                return gridImporter.Import(fileContent, wallSM);
            }
            catch (Exception ex)
            {
                return new ImportResult() { Error = ex.Message };
            }
        }
    }
}
