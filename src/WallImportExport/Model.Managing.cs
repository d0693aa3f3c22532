/*
 * Creates configured WallDataTransfer operations for three kinds of data: grids, point loads and
 * load combinations. Each method passes the same shared services into a new handler and sets its
 * import and export delegates, caption, discard warning, suggested file name and data type tag.
 * The tag affects the handler's behavior: only the load tag adds the merging-tolerance prompt on
 * import.
 */
using LoadCaseSelection;
using System;
using Data.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using EditorSupport;
using Gui.Input;
using GridFiles;
using LoadCombinationFiles;
using LoadsTransfer;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace WallImportExport
{
    internal sealed class TransferOperationFactory : ImportExportFactory
    {
        /// <summary>
        /// Tags stored in WallDataTransfer.DataType; the handler compares it with LoadDataType to
        /// decide on point-load merging.
        /// </summary>
        public static readonly string GridDataType = "GRID";
        public static readonly string LoadDataType = "LOAD";
        public static readonly string CombinationDataType = "COMBINATION";

        private readonly StorageModelConverter StorageModelConverter;
        private readonly IFileSystemService FilesystemService;
        private readonly IWallProjectContext ProjectContext;
        private readonly IDialogService DialogService;
        private readonly EditorService EditorService;
        private readonly CustomPromptFactory CustomPromptFactory;
        private readonly LoadsContext2 LoadCaseProvider;
        private readonly InitialPathProvider InitialPathProvider;
        private readonly IGeometryHolder GeometryHolder;

        /// <summary>
        /// Validation matches WallDataTransfer's constructor: every dependency except the load case
        /// provider and the geometry holder must be non-null.
        /// </summary>
        public TransferOperationFactory(StorageModelConverter storageModelConverter,
            IFileSystemService filesystemService, IWallProjectContext projectContext, IDialogService dialogService, EditorService editorService,
            CustomPromptFactory customPromptFactory,
            LoadsContext2 loadCaseProvider, InitialPathProvider initialPathProvider, IGeometryHolder geometryHolder)
        {
            StorageModelConverter = storageModelConverter ?? throw new ArgumentNullException(nameof(storageModelConverter));
            FilesystemService = filesystemService ?? throw new ArgumentNullException(nameof(filesystemService));
            ProjectContext = projectContext ?? throw new ArgumentNullException(nameof(projectContext));
            DialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
            EditorService = editorService ?? throw new ArgumentNullException(nameof(editorService));
            CustomPromptFactory = customPromptFactory ?? throw new ArgumentNullException(nameof(customPromptFactory));
            LoadCaseProvider = loadCaseProvider;
            InitialPathProvider = initialPathProvider ?? throw new ArgumentNullException(nameof(initialPathProvider));
            GeometryHolder = geometryHolder;
        }

        /// <summary>
        /// Grid transfers use the grid file routines, and the confirmation warns that any existing
        /// grids will be discarded.
        /// </summary>
        public override ImportExportOperation CreatePresentationGridDefinitionImportExport()
        {
            var handler = new WallDataTransfer(StorageModelConverter, FilesystemService, ProjectContext,
                DialogService, EditorService, CustomPromptFactory,
                LoadCaseProvider, InitialPathProvider, GeometryHolder);
            handler.ImportFunc = WallGridFiles.ImportFromFile;
            handler.ExportFunc = WallGridFiles.ExportToFile;
            handler.ImportWindowCaption = Strings.StringBridaTixHyphenGridImportProcedure;
            handler.ImportConfirmationMessage = Strings.StringExistingGridsIfAnyWillBeDiscarded.ToLine();
            handler.ExportSuggestFileName = FileNameEngineDataSuggestion(Strings.StringGrids);
            handler.DataType = GridDataType;
            return handler;
        }

        /// <summary>
        /// Loads import through ImportPointLoads instead of calling the facade directly, and the
        /// LoadDataType tag turns on tolerance prompting and node merging.
        /// </summary>
        public override ImportExportOperation CreatePresentationLoadsImportExport()
        {
            var handler = new WallDataTransfer(StorageModelConverter, FilesystemService, ProjectContext,
                DialogService, EditorService, CustomPromptFactory,
                LoadCaseProvider, InitialPathProvider, GeometryHolder);
            handler.ImportFunc = ImportPointLoads;
            handler.ExportFunc = LoadsTransferFacade.ExportLoads;
            handler.ImportWindowCaption = WallGlobalInfo.ShortName.WithHyphen() + Strings.StringPointLoadsImportProcedure;
            handler.ImportConfirmationMessage = Strings.StringExistingPointLoadsIfAnyWillBeDiscarded.ToLine();
            handler.ExportSuggestFileName = FileNameEngineDataSuggestion(Strings.StringLoads);
            handler.DataType = LoadDataType;
            return handler;
        }

        /// <summary>
        /// Combination transfers use the load combination file service, with their own caption and
        /// discard warning.
        /// </summary>
        public override ImportExportOperation CreatePresentationLoadCasesCombinationsImportExport()
        {
            var handler = new WallDataTransfer(StorageModelConverter, FilesystemService, ProjectContext,
                DialogService, EditorService, CustomPromptFactory,
                LoadCaseProvider, InitialPathProvider, GeometryHolder);
            handler.ImportFunc = LoadCombinationFileService.Import;
            handler.ExportFunc = LoadCombinationFileService.Export;
            handler.ImportWindowCaption = WallGlobalInfo.ShortName.WithHyphen() + Strings.StringLoadCombinationImportProcedure;
            handler.ImportConfirmationMessage = Strings.StringExistingLoadCombinationsIfAnyWillBeDiscarded.ToLine();
            handler.ExportSuggestFileName = FileNameEngineDataSuggestion(Strings.StringCombinations);
            handler.DataType = CombinationDataType;
            return handler;
        }

        /// <summary>
        /// Strips the folder and the last extension from the project title; for example,
        /// "Site.wall" with suffix "Grids" gives "Site-Grids".
        /// </summary>
        private string FileNameEngineDataSuggestion(string suffix)
        {
            return System.IO.Path.GetFileNameWithoutExtension(ProjectContext.BuildProjectTitle()) + "-" + suffix;
        }

        /// <summary>
        /// Matches the handler's import delegate signature and forwards the storage model and path
        /// to LoadsTransferFacade.ImportLoads.
        /// </summary>
        internal static IOperationResult ImportPointLoads(WallStorageModel storageModel, string path)
        {
            return LoadsTransferFacade.ImportLoads(storageModel, path);
        }
    }
}
