/*
 * Runs one import or export of part of the wall model through .txt files; the file format itself
 * is handled by the ImportFunc and ExportFunc delegates set by the factory. Export builds a
 * storage model from the current model and passes it, with the chosen path, to ExportFunc. Import
 * may confirm first, then lets ImportFunc work on a storage model built from the current model and
 * may ask about replacing load cases. For load data it also prompts for a merging tolerance and
 * merges coincident nodes. The result is converted back and swapped in inside one undoable action,
 * and the file's folder is remembered after success.
 */
using LoadCaseSelection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Data.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using EditorSupport;
using Gui.Input;
using Prompts;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Loads;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.ImportExport;
using MeldaZa.Products.Wall.Model;
using Environment = System.Environment;
using Path = Alphaleonis.Win32.Filesystem.Path;

namespace WallImportExport
{
    internal sealed class WallDataTransfer : ImportExportOperation
    {
        /// <summary>
        /// The only extension offered by both file dialogs; its upper-case form is used as the
        /// filter label.
        /// </summary>
        private const string TXTfilter = "txt";

        private readonly StorageModelConverter DataStorageModelConverter;
        private readonly IFileSystemService FilesystemService;
        private readonly IWallProjectContext ProjectContext;
        private readonly IDialogService DialogService;
        private readonly EditorService EditorService;
        private readonly CustomPromptFactory CustomPromptFactory;
        private readonly LoadsContext2 LoadCaseProvider;
        private readonly InitialPathProvider InitialPathProvider;
        private readonly IGeometryHolder GeometryHolder;

        #region Properties

        /// <summary>
        /// Both delegates receive the storage model and the file path; if the matching delegate is
        /// null, the operation returns false without showing any message.
        /// </summary>
        public Func<WallStorageModel, string, IOperationResult> ImportFunc { get; set; }
        public Func<WallStorageModel, string, IOperationResult> ExportFunc { get; set; }
        public string ImportWindowCaption { get; set; }
        public string ImportConfirmationMessage { get; set; }
        public string ExportSuggestFileName { get; set; }
        public override bool SkipConfirmation { get; set; }
        /// <summary>
        /// Compared to TransferOperationFactory.LoadDataType to decide whether import prompts for a
        /// merging tolerance.
        /// </summary>
        public string DataType { get; set; }

        protected WallModel Model => ProjectContext?.Model;

        /// <summary>
        /// Fallback folder for both dialogs when the remembered import/export folder does not
        /// exist.
        /// </summary>
        protected string DefaultPath => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        #endregion

        #region Constructor

        public WallDataTransfer(
            StorageModelConverter storageModelConverter,
            IFileSystemService filesystemService,
            IWallProjectContext projectContext,
            IDialogService dialogService,
            EditorService editorService,
            CustomPromptFactory customPromptFactory,
            LoadsContext2 loadCaseProvider,
            InitialPathProvider initialPathProvider,
            IGeometryHolder geometryHolder)
        {
            DataStorageModelConverter = storageModelConverter ??
                                        throw new ArgumentNullException(nameof(storageModelConverter));
            FilesystemService = filesystemService ?? throw new ArgumentNullException(nameof(filesystemService));
            ProjectContext = projectContext ?? throw new ArgumentNullException(nameof(projectContext));
            DialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            EditorService = editorService ?? throw new ArgumentNullException(nameof(editorService));
            CustomPromptFactory = customPromptFactory ?? throw new ArgumentNullException(nameof(customPromptFactory));
            LoadCaseProvider = loadCaseProvider;
            InitialPathProvider = initialPathProvider ?? throw new ArgumentNullException(nameof(initialPathProvider));
            GeometryHolder = geometryHolder;
        }

        #endregion

        #region Command Methods
        /// <summary>
        /// Returns false when the dialog is cancelled (empty path) or the export fails; on success
        /// it remembers the folder and shows a confirmation.
        /// </summary>
        public override bool Export()
        {
            var options = CreateSaveFileDialogOptions();

            var path = FilesystemService.ExecuteFileSaveDialog(options);
            if (string.IsNullOrEmpty(path)) return false;

            var success = ExportEngineData(path);
            if (success)
            {
                InitialPathProvider.InitialPathForImportExport = Path.GetDirectoryName(path);
                ShowSuccesfulExportMessage();
            }

            return success;
        }

        /// <summary>
        /// Confirmation comes first unless SkipConfirmation is set, so a declined confirmation
        /// never opens the file dialog.
        /// </summary>
        public override bool Import()
        {
            if (!SkipConfirmation && !ImportConfirmation()) return false;

            var options = CreateOpenFileDialogOptions();

            var path = FilesystemService.ExecuteOpenFileDialog(options);
            if (string.IsNullOrEmpty(path)) return false;

            var success = ImportEngineData(path);

            return success;
        }

        #endregion

        #region Implementation

        private SaveFileDialogOptions CreateSaveFileDialogOptions()
        {
            var configuration = new List<FileExtensionFilter>
            {
                new FileExtensionFilter(TXTfilter.ToUpper(), TXTfilter)
            };
            var initialPath = InitialPathProvider.InitialPathForImportExport;
            if (!FilesystemService.DirectoryExists(initialPath)) initialPath = DefaultPath;
            var options = new SaveFileDialogOptions(configuration, TXTfilter, initialPath);
            // Without a suggested name, the dialog keeps whatever initial name
            // SaveFileDialogOptions provides.
            if (!string.IsNullOrWhiteSpace(ExportSuggestFileName))
            {
                options.InitialFileName = ExportSuggestFileName;
            }

            return options;
        }

        private OpenFileDialogOptions CreateOpenFileDialogOptions()
        {
            var extensionFilters = new List<FileExtensionFilter>
            {
                new FileExtensionFilter(TXTfilter.ToUpper(), TXTfilter)
            };
            var initialPath = InitialPathProvider.InitialPathForImportExport;
            if (!FilesystemService.DirectoryExists(initialPath)) initialPath = DefaultPath;
            var openFileDialogOptions =
                new OpenFileDialogOptions(extensionFilters, TXTfilter, initialPath);
            return openFileDialogOptions;
        }

        /// <summary>
        /// No message is shown here on failure; Export only reports success through its return
        /// value.
        /// </summary>
        private bool ExportEngineData(string path)
        {
            if (ExportFunc == null)
            {
                return false;
            }

            var storageModel = DataStorageModelConverter.ToStorageModel(Model);
            var convertReport = ExportFunc(storageModel, path);

            return convertReport.Success;
        }

        private bool ImportEngineData(string path)
        {
            if (ImportFunc == null)
            {
                return false;
            }

            // ImportFunc works on a storage model built from the current model, and that same
            // storage model is later converted back into the replacement model.
            var wallModel = Model;
            var wallStorageModel = DataStorageModelConverter.ToStorageModel(wallModel);
            var convertReport = ImportFunc(wallStorageModel, path);

            if (!convertReport.Success)
            {
                // When nothing was found to import, an info message is shown; any other failure
                // shows the reported error followed by an abort note.
                if (convertReport.HasFoundNothingToImport)
                {
                    ShowNothingToImportMessage();
                }
                else
                {
                    ShowFailedImportMessage(convertReport.Error);
                }

                return false;
            }

            // If the file's load cases differ from the program's, the user must confirm discarding
            // the existing load cases and their point and area loads; OK is the default result
            // here, unlike the initial confirmation.
            if (convertReport.LoadCaseDefinitionsChanged)
            {
                var message = Strings.StringGivenLoadCasesDoNotMatchExistingLoadCasesInTheProgram.ToLine() +
                              Environment.NewLine + Environment.NewLine +
                              Strings.StringAllExistingLoadCasesAndCorrespondingPointAndAreaLoadsInTheProgramWillBeDiscarded.ToLine();
                var proceed = DialogService.Show(DialogService.ActiveWindow, message, ImportWindowCaption,
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Warning,
                    MessageBoxResult.OK);

                if (proceed != MessageBoxResult.OK)
                {
                    return false;
                }
            }

            // Only load data goes through the tolerance prompt, and dismissing it aborts before
            // any conversion back.
            if (DataType == TransferOperationFactory.LoadDataType &&
                TryMergePointLoads(wallStorageModel) == false)
            {
                return false;
            }

            // Conversion back happens only after every prompt has been accepted, so cancelling
            // never reaches TryReplaceModel.
            wallModel = DataStorageModelConverter.ToWallModel(wallStorageModel);

            // Replacing the model, defaulting the selected load case and rebuilding geometry are
            // grouped into a single undoable action.
            void EditOperation()
            {
                ProjectContext.TryReplaceModel(wallModel, false);

                // A load case is chosen only when none is selected; with no definitions, null is
                // selected.
                if (LoadCaseProvider.SelectedLoadCase == null)
                {
                    LoadCaseProvider.SelectLoadCase(wallModel.LoadCaseDefinitions.FirstOrDefault());
                }

                GeometryHolder.Geometry.RebuildGeometries();
            }

            EditorService.RunUndoableAction(EditOperation);
            // The remembered folder is updated only after the import has been applied.
            InitialPathProvider.InitialPathForImportExport = Path.GetDirectoryName(path);

            return true;
        }

        private void ShowFailedImportMessage(string message)
        {
            var displayMessage = GetFailedImportMessage(message) + Environment.NewLine + Environment.NewLine +
                                 Strings.StringImportOperationAborted.ToLine();
            DialogService.Show(DialogService.ActiveWindow, displayMessage, ImportWindowCaption, MessageBoxButton.OK,
                MessageBoxImage.Error, MessageBoxResult.OK);
        }

        private void ShowNothingToImportMessage()
        {
            var message = Strings.StringNothingToImport.ToLine();
            DialogService.Info(DialogService.ActiveWindow, message);
        }

        private string GetFailedImportMessage(string error) =>
            Strings.StringDataImportingError.ToLine() + Environment.NewLine + Environment.NewLine + error;

        /// <summary>
        /// If either the caption or the message is empty, import proceeds without asking; otherwise
        /// only OK proceeds, and Cancel is passed as the default result.
        /// </summary>
        private bool ImportConfirmation()
        {
            if (string.IsNullOrEmpty(ImportWindowCaption) || string.IsNullOrEmpty(ImportConfirmationMessage))
            {
                return true;
            }

            var proceed = DialogService.Show(DialogService.ActiveWindow, ImportConfirmationMessage, ImportWindowCaption,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Warning,
                MessageBoxResult.Cancel);

            return proceed == MessageBoxResult.OK;
        }

        private void ShowSuccesfulExportMessage()
        {
            DialogService.Show(DialogService.ActiveWindow, Strings.StringExportOperationWasSuccessful.ToLine(),
                Strings.StringExport, MessageBoxButton.OK,
                MessageBoxImage.Information, MessageBoxResult.OK);
        }

        /// <summary>
        /// Builds the tolerance prompt in the model's current dimension unit. The default is 0.01 m
        /// for SI metric models and 0.001 in otherwise, converted into that unit. For example, an
        /// SI model using millimetres gets 0.01 m converted to 10.
        /// </summary>
        private PromptOptions CreateMergingInputPrompt()
        {
            var model = ProjectContext.Model;
            var lengthUnit = model.Units.DimensionStructure;
            var validator = new MergingToleranceValidator(lengthUnit, model);
            var message = CreateMergingMessage();
            var minValue = model.ModelInfo.UnitSystem == UnitSystem.SIMetric ? 0.01 : 0.001;
            var sourceUnit = model.ModelInfo.UnitSystem == UnitSystem.SIMetric ? LengthUnit.Meter : LengthUnit.Inch;
            var converter = new MeldaZa.CoreAssets.Units.LengthConverter();

            var defaultValue = converter.Convert(sourceUnit, lengthUnit, minValue);
            var promt = new PromptOptions
            {
                Title = WallGlobalInfo.ShortName.WithHyphen() + Strings.StringPointLoadsImportProcedure,
                Message = message,
                Icon = null,
                InputLabel = Strings.StringMergingTolerance,
                UnitSymbol = model.Units.Metadata.DimensionStructureSymbol,
                UnitFormatter = model.Units.Metadata.DimensionStructureFormatter,
                PromptValueValidator = validator,
                OkButtonContent = Strings.StringImport,
                DefaultValue = defaultValue,
            };
            return promt;
        }

        private string CreateMergingMessage()
        {
            var message = Strings.StringImportedPointLoadsAtDistanceLessThanOrEqualToToleranceWillBeMerged.ToLine();
            return message;
        }

        /// <summary>
        /// Returns false if the prompt is dismissed; otherwise it replaces the storage model's node
        /// list in place with the merged nodes, so the later conversion sees them.
        /// </summary>
        private bool TryMergePointLoads(WallStorageModel wallStorageModel)
        {
            var inputPrompt = CreateMergingInputPrompt();
            var customPrompt = CustomPromptFactory.Create(inputPrompt);
            customPrompt.ShowPrompt();
            if (!customPrompt.Accepted)
            {
                return false;
            }

            var mergingTolerance = customPrompt.InputValue;
            var pointLoadMerger = new PointLoadMerger(mergingTolerance);
            var newNodes = pointLoadMerger.MergeCoincidentNodes(wallStorageModel.Nodes);
            wallStorageModel.Nodes.Clear();
            wallStorageModel.Nodes.AddRange(newNodes);
            return true;
        }
        #endregion
    }
}
