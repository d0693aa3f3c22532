/*
 * Wraps export and import of loads for a wall storage model behind two static methods, each of
 * which turns any exception into a result carrying the exception's message. Export builds text
 * from the model and writes it to the path. Import reads the file's text and hands it to
 * LoadImporter, which changes the model in place.
 */
namespace LoadsTransfer;
using System;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using LoadCombinationExport;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Loads;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

internal sealed class LoadsTransferFacade
{
    public static IOperationResult ExportLoads(WallStorageModel model, string filePath)
    {
        try
        {
            var exporter = new LoadsExporter();

            var exporterModel = new CommandBuilder();

            // Content is fully built before the file is written, so an exception during export
            // stops before TryWriteFile is reached.
            var content = exporter.Export(exporterModel, model);

            var textWriter = new FileWriter();
            // The boolean returned by TryWriteFile decides whether the result reports success.
            var written = textWriter.TryWriteFile(filePath, content);

            return new ImportResult()
            {
                Success = written
            };
        }
        catch (Exception e)
        {
            return new ImportResult()
            {
                Error = e.Message
            };
        }
    }

    public static IOperationResult ImportLoads(WallStorageModel model, string filePath)
    {
        try
        {
            var textReader = new FileReader();
            var content = textReader.ReadFileText(filePath);

            var importer = new LoadImporter();
            // The importer's own result is returned as is, including its failure results for parse
            // errors or an empty file.
            return importer.Import(content, model);
        }
        catch (Exception e)
        {
            return new ImportResult()
            {
                Error = e.Message
            };
        }
    }
}
