/*
 * Runs the legacy storage provider's import on a thread-pool task and forwards each of its
 * progress stages, the final result or any exception to subscribers on the application thread.
 * Every report is packed into an ImportProgressEventArgs, whose IsCompletedSuccessfully and
 * ErrorOccured properties let a listener tell a usable result from a failure.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CadDocument;
using Runtime.Utilities;
using WallStorage;
using LegacyStorageProvider = MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.LegacyStorageProvider;
using ILogger = MeldaZa.CoreAssets.Logger.ILogger;
using LoggingLevel = MeldaZa.CoreAssets.Logger.LoggingLevel;

namespace LegacyImport
{
    internal sealed class LegacyModelImporter
    {
        private readonly ILogger logger;
        private readonly Stream stream;
        private readonly ImportOptions importOptions;
        private readonly CancellationChecker cancellationChecker;

        public LegacyModelImporter(ILogger logger, Stream stream, ImportOptions importOptions, CancellationChecker cancellationChecker)
        {
            this.logger = logger ?? throw new ArgumentNullException("logger");
            this.stream = stream ?? throw new ArgumentNullException("stream");
            this.importOptions = importOptions ?? throw new ArgumentNullException("importOptions");
            // Stored without a null check and passed straight to the storage provider.
            this.cancellationChecker = cancellationChecker;
        }

        public event EventHandler<ImportProgressEventArgs> ImportingProgressUpdated;

        public void StartImport()
        {
            // The task isn't kept, so Import must report its own outcome, which the catch block
            // does for any exception.
            Task.Run((Action)Import);
        }

        private void Import()
        {
            try
            {
                var legacyStorageProvider = new LegacyStorageProvider(cancellationChecker);
                legacyStorageProvider.ImportProgressUpdated += onLegacyImporterImportProgressUpdated;

                var importedModel = legacyStorageProvider.Import(stream, importOptions);
                legacyStorageProvider.ImportProgressUpdated -= onLegacyImporterImportProgressUpdated;
                var loadResult = new ValidationResult2(importedModel.Model, true);

                // Sent only after the provider has returned, carrying the model wrapped for
                // validation.
                onUiThreadImportingProgressUpdated(EditorSlot.FinishedAndCompletedSuccessfuly, loadResult);
            }
            catch (Exception exception)
            {
                // Logged on the worker thread, then forwarded with FinishedAndFailed; the listener
                // decides from the exception type whether it was a cancellation.
                logger.Log(LoggingLevel.Error, exception);
                onUiThreadImportingProgressUpdated(EditorSlot.FinishedAndFailed, exception: exception);
            }
        }

        private void onLegacyImporterImportProgressUpdated(object sender, ImportProgressInfo e)
        {
            onUiThreadImportingProgressUpdated(e.Progress);
        }

        private void onUiThreadImportingProgressUpdated(
            EditorSlot progress,
            ValidationResult2 loadResult = null,
            Exception exception = null)
        {
            // Built on the worker thread before marshaling, so the handler receives exactly these
            // values.
            var progressEventArgs = new ImportProgressEventArgs
            {
                Progress = progress,
                LoadResult = loadResult,
                Error = exception
            };

            MeldaZa.CoreAssets.GUI.DesktopControls.Basic.LayoutHelper.InvokeOnApplicationThread(
                () => ImportingProgressUpdated?.Invoke(this, progressEventArgs));
        }
    }

    internal sealed class ImportProgressEventArgs : EventArgs
    {
        public ImportProgressEventArgs()
        {
        }

        public ImportProgressEventArgs(EditorSlot progress)
        {
            Progress = progress;
        }

        public EditorSlot Progress { get; set; }

        public ValidationResult2 LoadResult { get; set; }

        public Exception Error { get; set; }

        /// <summary>
        /// True only when all four hold; for example, a finished stage whose result has IsValid
        /// false gives false here, and with no Error, ErrorOccured is false as well.
        /// </summary>
        public bool IsCompletedSuccessfully =>
            Progress == EditorSlot.FinishedAndCompletedSuccessfuly &&
            Error == null &&
            LoadResult != null &&
            LoadResult.IsValid;

        /// <summary>
        /// Depends on Error alone, whatever the stage.
        /// </summary>
        public bool ErrorOccured =>
            Error != null;
    }
}
