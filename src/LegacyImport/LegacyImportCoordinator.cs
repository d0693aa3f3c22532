/*
 * Runs a modal legacy-model import: it shows the import window, starts a background importer when
 * the window asks for one, and turns each stage report into localized text for the window.
 * ExecuteImport subscribes to the window's request and cancel events, blocks in ShowDialog, then
 * unsubscribes and returns whatever result was stored, or null. Reports come back through one
 * handler and go three ways: a valid finished result is stored, an exception becomes a cancelled
 * or failed message, and anything else is mapped stage by stage to text. The stream is shared with
 * the importer and is disposed only through ReleaseStream.
 */
using System;
using System.IO;
using System.Threading;
using CadDocument;
using Helpers;
using Runtime.Utilities;
using WallStorage;
using ILogger = MeldaZa.CoreAssets.Logger.ILogger;
using OperationCanceledException = System.OperationCanceledException;

namespace LegacyImport
{
    internal sealed class LegacyImportCoordinator
    {
        private readonly ILogger logger;
        private readonly Stream stream;
        private readonly LegacyImportWindow legacyImportWindow;
        /// <summary>
        /// Replaced on every import request and null until the first one, which is why the cancel
        /// handler tests for null.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Stays null unless an import finishes with a valid result; ExecuteImport clears it first
        /// so a second run never returns the previous result.
        /// </summary>
        private ValidationResult2 legacyResult;

        public LegacyImportCoordinator(ILogger logger, Stream stream, LegacyImportWindow legacyImportWindow)
        {
            this.logger = logger;
            // The logger isn't checked here, but the importer created later throws on a null
            // logger when an import starts.
            this.stream = stream ?? throw new ArgumentNullException("stream");
            this.legacyImportWindow = legacyImportWindow ?? throw new ArgumentNullException("legacyImportWindow");
        }

        /// <summary>
        /// Fixed at true for every import this coordinator runs.
        /// </summary>
        public bool TreatAsNewProject => true;

        private ValidationResult2 LoadResult
        {
            get => legacyResult;
            set => legacyResult = value;
        }

        /// <summary>
        /// Blocks until the window closes because ShowDialog is modal; request, cancel and progress
        /// events are handled while the dialog is open. Returns null when nothing valid was
        /// imported, whether the user cancelled, the import failed or no import was started.
        /// </summary>
        public ValidationResult2 ExecuteImport()
        {
            LoadResult = null;

            subscribe();
            legacyImportWindow.ShowDialog();
            // Unsubscribing as soon as the dialog closes stops a reused window from calling into
            // this coordinator later.
            unsubscribe();

            return LoadResult;
        }

        /// <summary>
        /// The importer reads this same stream on a background task, so call this only after the
        /// import has finished or the dialog has closed.
        /// </summary>
        public void ReleaseStream()
        {
            stream.Dispose();
        }

        private void onImportImportRequested(object sender, ImportOptions importRequest)
        {
            startImport(importRequest);
        }

        private void onCancelLegacyImportRequested(object sender, EventArgs e)
        {
            // Only signals the token; the importer notices it through its cancellation check, and
            // any resulting exception comes back through the progress handler.
            cancellationTokenSource?.Cancel();
        }

        private void onImporterImportingProgressChanged(object sender, ImportProgressEventArgs e)
        {
            // The success check comes first so that a finished report with no error and a valid
            // result stores that result; any report carrying an Error goes to the error path
            // whatever its stage.
            if (e.IsCompletedSuccessfully)
            {
                resultIsReady(e.LoadResult);
            }
            else if (e.ErrorOccured)
            {
                importFinishedWithError(e.Error);
            }
            else
            {
                updateImportingProgress(e);
            }
        }

        private void startImport(ImportOptions legacyLoadSettings)
        {
            // A fresh source per request, so a cancel always targets the import started most
            // recently.
            cancellationTokenSource = new CancellationTokenSource();
            var cancellationSignal = new TokenCancellationSignal(cancellationTokenSource.Token);
            StreamExtensions.TrackLargeStreamForDisposal(stream);

            // StartImport returns at once; the import continues on a background task and reports
            // back through the handler subscribed on the next line.
            var importer = new LegacyModelImporter(logger, stream, legacyLoadSettings, cancellationSignal);
            importer.ImportingProgressUpdated += onImporterImportingProgressChanged;
            importer.StartImport();
        }

        private void subscribe()
        {
            // Removing a handler that isn't attached does nothing, so removing first means
            // repeated calls still leave exactly one handler per event.
            unsubscribe();
            legacyImportWindow.LegacyImportRequested += onImportImportRequested;
            legacyImportWindow.CancelLegacyImportRequested += onCancelLegacyImportRequested;
        }

        private void unsubscribe()
        {
            legacyImportWindow.LegacyImportRequested -= onImportImportRequested;
            legacyImportWindow.CancelLegacyImportRequested -= onCancelLegacyImportRequested;
        }

        private void updateMessageText(string message, EditorSlot progress)
        {
            var eventArgs = new ImportMessageEventArgs(message, progress);
            legacyImportWindow.ShowMessage(eventArgs);
        }

        /// <summary>
        /// Stores the result before showing the completed text, which goes through the normal stage
        /// switch like any other message.
        /// </summary>
        private void resultIsReady(ValidationResult2 legacyResult)
        {
            LoadResult = legacyResult;
            updateImportingProgress(new ImportProgressEventArgs(EditorSlot.FinishedAndCompletedSuccessfuly));
        }

        private void importFinishedWithError(Exception error)
        {
            // A cancellation gets the localized cancelled text; any other failure shows the
            // exception's own message with the failed stage.
            if (error is OperationCanceledException)
            {
                updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringImportingCancelled, EditorSlot.FinishedAndCancelled);
            }
            else
            {
                updateMessageText(error.Message, EditorSlot.FinishedAndFailed);
            }
        }

        private void updateImportingProgress(ImportProgressEventArgs e)
        {
            // Maps a stage to the text the window shows; a stage with no case here reaches the
            // default and throws.
            EditorSlot progress = e.Progress;
            switch (progress)
            {
                case EditorSlot.StartedReadingInputFile:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringReadingInputFile, progress);
                    break;

                case EditorSlot.FinishedReadingInputFile:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringConvertingLegacyModel, progress);
                    break;

                case EditorSlot.StartedValidatingImportedModel:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringValidatingConvertedModel, progress);
                    break;

                case EditorSlot.StartedMergingPlates:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringMergingSimilarPlates, progress);
                    break;

                case EditorSlot.StartedMergingStiffeners:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringMergingSimilarStiffeners, progress);
                    break;

                case EditorSlot.StartedMergingOpenings:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringConstructingGridOfCells, progress);
                    break;

                case EditorSlot.StartedPreprocessingOpenings:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringSearchingForEmptyCells, progress);
                    break;

                case EditorSlot.StartedMergingStiffener3YElong:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringSearchingForSolidCells, progress);
                    break;

                case EditorSlot.StartedMergingYStiffeners:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringMergingStiffeners, progress);
                    break;

                case EditorSlot.StartedMergingXYPlates:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringMergingPlates, progress);
                    break;

                case EditorSlot.StartedMergingOpeningsPart2:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringMergingOpenings, progress);
                    break;

                case EditorSlot.StartedOrderingPlatesAdjacentToOpenings:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringOrderingPlates, progress);
                    break;

                case EditorSlot.StartedFilteringOLDOpenings:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringFilteringOpenings, progress);
                    break;

                case EditorSlot.FinishedFilteringOLDOpenings:
                    // Empty text clears the previous step's message while still passing the stage
                    // to the window.
                    updateMessageText(string.Empty, progress);
                    break;

                case EditorSlot.FinishedReorderingPlateAdjacentToOpening:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringMergingCompleted, progress);
                    break;

                case EditorSlot.FinishedAndCompletedSuccessfuly:
                    updateMessageText(MeldaZa.CoreAssets.Localizer.Strings.StringImportingCompleted, progress);
                    break;

                case EditorSlot.LargeNumberOfElements:
                    // The window shows its own warning text for this value.
                    updateMessageText(string.Empty, progress);
                    break;

                case EditorSlot.LoadingFile:
                case EditorSlot.UpdatingModelVersion:
                case EditorSlot.ConvertingBasicPlates:
                case EditorSlot.MergingConvertedElements:
                case EditorSlot.BuildingFinalDomainModel:
                case EditorSlot.ResolvingNonOverlappingPlates:
                case EditorSlot.MergingSimilarPlates:
                case EditorSlot.CheckingImportedData:
                case EditorSlot.BuildingBasicPlates:
                case EditorSlot.CreatingGroups:
                case EditorSlot.ConvertingPlates:
                case EditorSlot.ResolvingOverlaps:
                case EditorSlot.SimplifyingOpenings:
                case EditorSlot.BuildingFinalModel:
                case EditorSlot.Done:
                    // The storage provider's own stages have no step in the window, so they show
                    // nothing.
                    break;

                // No text here because importFinishedWithError already sent the message for these
                // stages, and a second call would overwrite it.
                case EditorSlot.FinishedAndFailed:
                case EditorSlot.FinishedAndCancelled:
                    break;

                // An enum value with no case above throws here, on the application thread, in the
                // middle of an import.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
