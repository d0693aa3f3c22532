/*
 * Reads a legacy archive into a WallDocument, converts it to a WallStorageModel, merges similar
 * plates when asked to or when the element count forces it, validates if enabled, and reassigns
 * shape ids before returning. Progress is raised through ImportProgressUpdated as each stage
 * starts, and the cancellation checker is polled after the file-loading report and again after the
 * model-version report. Apart from cancellation, every failure leaves as an ImportException whose
 * inner exception is the original. Validation failures keep their joined rule messages, and all
 * other failures get the localized could-not-load message.
 */
using System;
using System.IO;
using System.Linq;
using App.WallModelValidation;
using CadDocument;
using Failures;
using Runtime.Utilities;
using Serialization;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using WallStorage;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy
{
    public sealed class LegacyStorageProvider
    {
        /// <summary>
        /// Polled between stages; OperationCanceledException is rethrown by Import unchanged rather
        /// than wrapped.
        /// </summary>
        private readonly CancellationChecker _cancellationToken;

        public LegacyStorageProvider(CancellationChecker cancellationToken)
        {
            _cancellationToken = cancellationToken;
        }

        public event EventHandler<ImportProgressInfo> ImportProgressUpdated;

        public ValidationResult2 Import(Stream inputStream, ImportOptions importOptions)
        {
            // Created outside the try so the finally block can still reach it.
            var mergeSimilarPlates = new SimilarPlatesMerger(_cancellationToken);
            try
            {
                var reader = new ArchiveReader(inputStream);
                reader.Metadata = new ModelMetadata();

                OnImportProgressUpdated(EditorSlot.LoadingFile);
                _cancellationToken.ThrowIfCancellationRequested();
                WallDocument legacyDataModel = new WallDocument();

                // Fills legacyDataModel in place; a read failure ends up as the generic
                // could-not-load ImportException.
                reader.ReadObject(legacyDataModel);
                // Force-merge only applies when the caller did not ask for a merge: with
                // MergeSimilarElements false, 2500 thick elements and the default threshold 2000,
                // it becomes true; at exactly 2000 it stays false because the comparison is
                // strict.
                importOptions.ForceMergeElements = importOptions.MergeSimilarElements ? false : legacyDataModel.CountThickElements() > importOptions.LargeNumberOfElementsThreshold;
                OnImportProgressUpdated(EditorSlot.UpdatingModelVersion);
                _cancellationToken.ThrowIfCancellationRequested();

                ModelConverter modelConverter = new ModelConverter(importOptions);

                if (importOptions.MergeSimilarElements)
                {
                    OnImportProgressUpdated(EditorSlot.ConvertingBasicPlates);
                    OnImportProgressUpdated(EditorSlot.MergingConvertedElements);
                }

                WallStorageModel temporaryModel = modelConverter.ConvertModel(legacyDataModel);
                // Stays the converted model unless a merge below replaces it.
                var wallStorageModel = temporaryModel;

                if (importOptions.ForceMergeElements)
                {
                    OnImportProgressUpdated(EditorSlot.BuildingFinalDomainModel);
                }

                // The merger gets both the legacy document and the converted model, whether the
                // merge was requested or forced.
                if (importOptions.MergeSimilarElements || importOptions.ForceMergeElements)
                {
                    OnImportProgressUpdated(EditorSlot.ResolvingNonOverlappingPlates);
                    OnImportProgressUpdated(EditorSlot.MergingSimilarPlates);
                    wallStorageModel = mergeSimilarPlates.Merge(legacyDataModel, temporaryModel);
                }

                if (importOptions.EnableValidation)
                {
                    OnImportProgressUpdated(EditorSlot.CheckingImportedData);
                    // Rules unrelated to importing are skipped; the model is checked against its
                    // report view and the shared wall limits.
                    var validationResult = new DomainModelRulesValidator(WallStorageExtensions.ToReportModel(wallStorageModel), WallLimits.Instance){SkipRulesNotRelatedToImporting = true}.Validate(wallStorageModel);

                    if (!validationResult.IsValid)
                    {
                        // The true flag lets the catch block recognise a validation failure and
                        // keep its rule messages instead of the generic text.
                        throw new ImportException(string.Join(Environment.NewLine, validationResult.Errors.Select(e => e.ErrorMessage)), "{5C075300-8A96-4317-8042-51E8626FA8B5}", true, Component.AppManager, ErrorCode.WrongFormat, ErrorCode2.None);
                    }
                }

                if (wallStorageModel != null)
                {
                    WallStorageModel.ReAssignUniqueShapeId(wallStorageModel.Plates);
                }

                return new ValidationResult2(wallStorageModel, true);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                var importException = e as ImportException;
                // The rethrown exception uses a constructor that leaves the validation flag false,
                // so callers see an ordinary ImportException carrying the joined rule messages.
                if (importException != null && importException.ValidationException)
                {
                    throw new ImportException(importException.Message, "{A81DF7CB-B950-4F09-AD63-A2014923E444}", Component.AppManager, ErrorCode.WrongFormat, ErrorCode2.None, e);
                }

                // Any other failure, including an ImportException without the validation flag, is
                // reported with the localized generic message.
                throw new ImportException(Localizer.Strings.StringCouldNotLoadTheFile.Localize(), "{8DFCD4ED-D998-474B-89E6-0683C475374C}", Component.AppManager, ErrorCode.WrongFormat, ErrorCode2.None, e);
            }
            finally
            {
                mergeSimilarPlates.MergeProgressUpdated -= ONMergeProgressUpdated;
            }
        }

        /// <summary>
        /// Translates each merge stage into a progress slot; a stage not listed here raises no
        /// progress.
        /// </summary>
        private void ONMergeProgressUpdated(object sender, EditorLevel e)
        {
            switch (e)
            {
                case EditorLevel.CreateBasicPlates:
                    OnImportProgressUpdated(EditorSlot.BuildingBasicPlates);
                    break;

                case EditorLevel.CreateGroups:
                    OnImportProgressUpdated(EditorSlot.CreatingGroups);
                    break;

                case EditorLevel.ConvertBasicPlates:
                    OnImportProgressUpdated(EditorSlot.ConvertingPlates);
                    break;

                case EditorLevel.MergeConvertedElements:
                    OnImportProgressUpdated(EditorSlot.MergingConvertedElements);
                    break;

                case EditorLevel.MergeSimilarPlates:
                    OnImportProgressUpdated(EditorSlot.MergingSimilarPlates);
                    break;

                case EditorLevel.ResolveOverlaps:
                    OnImportProgressUpdated(EditorSlot.ResolvingOverlaps);
                    break;

                case EditorLevel.SimplifyOpenings:
                    OnImportProgressUpdated(EditorSlot.SimplifyingOpenings);
                    break;

                case EditorLevel.BuildFinalModel:
                    OnImportProgressUpdated(EditorSlot.BuildingFinalModel);
                    break;

                case EditorLevel.MergeCompletedSuccessfully:
                    OnImportProgressUpdated(EditorSlot.Done);
                    break;
            }
        }

        private void OnImportProgressUpdated(EditorSlot progress)
        {
            // With no subscribers nothing happens; each report gets a new args object.
            ImportProgressUpdated?.Invoke(this, new ImportProgressInfo(progress));
        }
    }
}
