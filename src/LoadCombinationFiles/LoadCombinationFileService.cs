/*
 * Wraps load-combination export and import around file access. Export builds the combinations text
 * with LoadCombinationExporter and a new CommandBuilder, then hands that text to FileWriter.
 * Import reads the file text and passes it to LoadCombinationImporter. Both methods catch any
 * exception and return its message as an ImportResult error instead of throwing.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using LoadCombinationExport;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.LoadCombinations;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace LoadCombinationFiles
{
    internal sealed class LoadCombinationFileService
    {
        public static IOperationResult Export(WallStorageModel wallStorageModel, string filePath)
        {
            try
            {
                var exporter = new LoadCombinationExporter();
                // Each export gets its own builder, so text from one call is not shared with
                // another.
                var commandBuilder = new CommandBuilder();
                var result = exporter.Export(commandBuilder, wallStorageModel);
                var fileWriter = new FileWriter();
                // Success reflects the value returned by TryWriteFile.
                var written = fileWriter.TryWriteFile(filePath, result);

                return new ImportResult { Success = written };
            }
            catch (Exception ex)
            {
                return new ImportResult { Error = ex.Message };
            }
        }

        public static IOperationResult Import(WallStorageModel wallStorageModel, string filePath)
        {
            try
            {
                var fileString = new FileReader().ReadFileText(filePath);
                var loadCombinationImporter = new LoadCombinationImporter();
                // The importer's result is returned as is, so parse and validation failures come
                // back as results and never reach the catch.
                return loadCombinationImporter.ImportLoadCombinations(fileString, wallStorageModel);
            }
            catch (Exception ex)
            {
                return new ImportResult { Error = ex.Message };
            }
        }
    }
}
