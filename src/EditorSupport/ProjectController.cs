/*
 * Drives the open, new and save workflows for wall projects. It asks the user about unsaved
 * changes, reads files through a legacy importer or a per-call StorageProvider, and queues the
 * resulting model (or null on failure) onto the message bus. Throughout, it keeps the project
 * context's loaded path, imported path and file name consistent with the outcome. Loading and
 * resetting run with undo disabled inside a change-detection scope, clear undo history and tracked
 * changes afterwards, and re-enable undo in finally blocks. The constructor subscribes to
 * message-bus requests, so loading and save prompts can also be started from elsewhere in the
 * application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Validation;
using Exceptions;
using Failures;
using FileEvents;
using LegacyImport;
using EditorServices;
using Shell;
using MeldaZa.CoreAssets.AppManager.Wall.Storage;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using ViewEvents;
using WallStorage;
using ProjectFileTypes;

namespace EditorSupport
{
    internal sealed class ProjectController : NotifyPropertyChangedObjectBase, IProjectController
    {
        #region Fields

        /// <summary>
        /// Recent-project list: paths are added after each successful load or save, and its
        /// directories seed the start folder of file dialogs.
        /// </summary>
        private readonly ProjectHistory projectHistory;

        /// <summary>
        /// Holds the model and the CurrentlyLoadedFilePath, CurrentlyImportedFilePath and
        /// CurrentProjectFileName fields that load, save and new-project flows rewrite.
        /// </summary>
        private readonly IWallProjectContext projectContext;

        private readonly IUndoManager undoManager;

        private readonly StorageModelConverter storageModelConverter;

        private readonly IFileSystemService fileSystemService;

        private readonly IErrorsHandlingService errorsHandler;

        private readonly IChangeTracker changeTracker;

        private readonly IDialogService dialogService;

        private readonly IStorageModelFactory storageModelFactory;

        /// <summary>
        /// Injected provider used only for saving. LoadFromPath builds its own StorageProvider for
        /// each read so its event handlers stay attached for that read alone.
        /// </summary>
        private readonly IStorageProvider storageProvider;

        private readonly LegacyImportWindow legacyImportWindow;

        private readonly ISolverController solverController;

        private readonly INotificationService notificationService;

        private readonly MeldaZa.CoreAssets.Logger.ILogger logger;

        private readonly IApplicationInfoProvider applicationInfo;

        /// <summary>
        /// Container the constructor resolves most other dependencies from. It is the only
        /// constructor argument checked for null.
        /// </summary>
        private readonly IServiceContainer services;

        #endregion Fields

        public ProjectController(IServiceContainer services, ProjectHistory projectHistory,
            StorageModelConverter storageModelConverter, IChangeTracker changeTracker,
            IStorageModelFactory storageModelFactory, IStorageProvider storageProvider,
            LegacyImportWindow legacyImportWindow, ISolverController solverController
        )
        {
            // Checked first because the following lines dereference Services.
            this.services = services ?? throw new ArgumentNullException(nameof(services));
            this.projectHistory = projectHistory;
            // These services are fetched once here and cached in fields. Some methods below still
            // reach the container directly through Services.
            this.projectContext = Services.ProjectContext;
            this.undoManager = Services.UndoManager;
            this.storageModelConverter = storageModelConverter;
            this.fileSystemService = Services.FileSystemService;
            this.errorsHandler = Services.ErrorsHandler;
            this.changeTracker = changeTracker;
            this.dialogService = Services.DialogService;
            this.storageModelFactory = storageModelFactory;
            this.storageProvider = storageProvider;
            this.legacyImportWindow = legacyImportWindow;
            this.solverController = solverController;
            this.notificationService = Services.NotificationService;
            this.logger = Services.Logger;
            this.applicationInfo = Services.ApplicationInfo;

            // Lets other parts of the application run the same save prompt and receive its
            // three-state answer in args.Result.
            Services.MessageBus.AskForSaveIfChangesArePresentRequested += this.OnAskForSaveRequested;

            // A freshly constructed controller shows the localized untitled name until a file is
            // loaded or a new project is created.
            projectContext.CurrentProjectFileName = MeldaZa.CoreAssets.Localizer.Strings.StringUntitled;

            Services.MessageBus.LoadProjectRequested += this.OnLoadProjectRequested;
        }

        private void OnAskForSaveRequested(object sender, ResultEventArgs args)
        {
            // Result is true when there were no changes or the user saved or declined, false when
            // the chosen save did not succeed, and null when the user cancelled.
            args.Result = this.ConfirmSaveChangesIfPresent();
        }

        /// <summary>
        /// Raised just before a model is handed to LoadProject, both for a new project and after a
        /// valid file read. Failed loads queue a null model without raising it.
        /// </summary>
        public event EventHandler LoadingProject;

        public IServiceContainer Services
        {
            get
            {
                return this.services;
            }
        }

        private System.Windows.Window OwnerWindow
        {
            get
            {
                // Resolved on every access, so dialogs are owned by whatever the locator reports
                // as the main window at that moment.
                return Services.WindowLocator.GetMainWindow();
            }
        }

        /// <summary>
        /// When asked to, the method prompts about unsaved changes first, and a false or null
        /// answer is returned as is before anything loads. A missing file gives false. Otherwise
        /// the result is LoadProjectFile's, and on success the backstage is closed and the path
        /// goes into recent projects.
        /// </summary>
        public bool? LoadFile(string path, bool askAboutUnsavedChanges)
        {
            bool? result = null;
            OperationSourceInfo source = new OperationSourceInfo(MeldaZa.CoreAssets.Localizer.Strings.StringStorage, path);

            // These flags steer the finally block. operationWasSuccessful decides whether path
            // becomes the loaded path, and errorOccurred skips the name updates. checkSaveIfNeeded
            // skips every context change when the user backed out at the save prompt, so the
            // current project keeps its paths.
            var operationWasSuccessful = false;
            var errorOccurred = false;
            var checkSaveIfNeeded = false;
            try
            {
                if (askAboutUnsavedChanges)
                {
                    result = this.ConfirmSaveChangesIfPresent();
                    if (!result.GetValueOrDefault())
                    {
                        checkSaveIfNeeded = true;
                        return result;
                    }
                }

                if (this.fileSystemService.FileExists(path))
                {
                    result = this.LoadProjectFile(path, source);
                    // A bundle file that loads still leaves this false, so it is not recorded as
                    // the loaded path. The finally block stores it as the imported path instead,
                    // and a later Save then finds no path and opens the save dialog.
                    operationWasSuccessful = result.GetValueOrDefault() && !FileExtensionInfo.IsBundleFile(path);
                }
                else
                {
                    result = false;
                }

                if (result.GetValueOrDefault())
                {
                    Services.GuiController.IsBackstageOpen = false;
                    Services.GuiController.CloseBackstage();
                    this.projectHistory.AddToRecentProjects(path);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Services.Logger.Log(MeldaZa.CoreAssets.Logger.LoggingLevel.Warning, ex);

                Services.DialogService.Error(
                  this.OwnerWindow,
                  MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.FormatWith(MeldaZa.CoreAssets.Localizer.Strings.StringAccessToTheFileXIsDenied, path)));
                errorOccurred = true;
                operationWasSuccessful = false;
            }
            catch (Exception e)
            {
                // Clears the loaded path before the error handler runs, so the failure is not
                // reported against a half-loaded file. The handler receives a fixed identifier
                // string and the storage source.
                this.projectContext.CurrentlyLoadedFilePath = null;
                this.errorsHandler.HandleUnexpectedException(e, "{C86B171A-1495-4DCB-BA99-40BEF0A34493}", source);
                errorOccurred = true;
            }
            finally
            {
                // Context updates run only when the save prompt did not stop the load. For
                // example, a successful load of C:\Projects\Tower.dat sets the loaded path to it,
                // clears the imported path and sets the name to Tower.dat. A failed load without
                // an exception clears the loaded path and the name.
                if (!checkSaveIfNeeded)
                {
                    this.projectContext.CurrentlyLoadedFilePath = operationWasSuccessful ? path : null;
                    if (!errorOccurred)
                    {
                        if (operationWasSuccessful)
                        {
                            this.projectContext.CurrentlyImportedFilePath = null;

                            this.projectContext.CurrentProjectFileName = string.IsNullOrWhiteSpace(path) ? MeldaZa.CoreAssets.Localizer.Strings.StringUntitled : Alphaleonis.Win32.Filesystem.Path.GetFileName(path);
                        }
                        else
                        {
                            this.projectContext.CurrentProjectFileName = null;
                        }

                        // Bundle paths are stored as the imported path whenever no exception
                        // occurred, independent of operationWasSuccessful.
                        if (FileExtensionInfo.IsBundleFile(path))
                        {
                            this.projectContext.CurrentlyImportedFilePath = path;
                        }
                    }
                }
            }


            // Runs after the finally block, so it only follows a true result, once the context
            // fields are settled.
            if (result.HasValue && result.Value)
            {
                this.ShowFeatureWarningsIfAny();
            }

            return result;
        }
        /// <summary>
        /// Asks about unsaved changes first and returns a non-true answer unchanged. A dialog
        /// closed without a path returns null, and any exception is reported and gives false. A
        /// chosen file goes to LoadFile without a second prompt, because the user was already
        /// asked.
        /// </summary>
        public bool? OpenProjectWithDialog(string initialPath)
        {
            OperationSourceInfo source = new OperationSourceInfo(MeldaZa.CoreAssets.Localizer.Strings.StringStorage);
            try
            {
                bool? confirmed = this.ConfirmSaveChangesIfPresent();
                if (!confirmed.GetValueOrDefault())
                {
                    return confirmed;
                }

                // The first filter combines all project extensions. The input file extension is
                // passed separately as the dialog's default extension.
                var extensionFilters = new List<FileExtensionFilter>
                {
                    new FileExtensionFilter(@"All spWall Files", FileExtensionInfo.AllProjectExtensions),
                    new FileExtensionFilter(@"spWall Input Files", FileExtensionInfo.InputFileExtension),
                    new FileExtensionFilter(@"WAL", FileExtensionInfo.WalFileExtension)
                };

                // initialPath is used only if it is an existing directory. Otherwise the first
                // recent project whose directory still exists is suggested, or null when none
                // does.
                var useSuggestedDirectory = this.GetSuggestedInitialDirectoryPath(initialPath);

                var path = this.fileSystemService.ExecuteOpenFileDialog(
                  new OpenFileDialogOptions(extensionFilters, FileExtensionInfo.InputFileExtension, useSuggestedDirectory));

                // Updated after the dialog so an exception from here on is reported against the
                // chosen file.
                source.FilePath = path;

                if (!string.IsNullOrEmpty(path))
                {
                    return this.LoadFile(path, false);
                }

                return null;
            }
            catch (Exception e)
            {
                this.errorsHandler.HandleUnexpectedException(e, "{BD4FA394-4A3B-4147-96B2-537ED05DB6C4}", source);
                return false;
            }
        }
        public bool? SaveProject()
        {
            // Keeps the current path when there is one, and prompts only for an untitled project.
            return this.SaveProjectCore(false);
        }
        public bool? SaveProjectAs()
        {
            // Always prompts for a path and restarts the solver after a successful write.
            return this.SaveProjectCore(true);
        }
        /// <summary>
        /// Resets undo history and tracked changes only. The model and the context paths are left
        /// as they are.
        /// </summary>
        public void ClearProject()
        {
            this.undoManager.Clear();
            this.changeTracker.DiscardChanges();
        }
        /// <summary>
        /// Applies the same save prompt as ConfirmSaveChangesIfPresent: a Yes whose save does not
        /// succeed returns false, Cancel returns null, and No falls through and discards the
        /// changes. Then the context is reset and a factory-made empty model is loaded, giving
        /// true, or false if an exception occurs.
        /// </summary>
        public bool? CreateNewProject(Action loadProjectAction = null)
        {
            if (this.changeTracker.HasChanges)
            {
                var message = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringTheProjectHasBeenModifiedAndNotSaved, addPoint: true)
                              + MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToQuestionForm(MeldaZa.CoreAssets.Localizer.Strings.StringWouldYouLikeToSaveTheProjectFirst);

                switch (this.dialogService.Show(this.OwnerWindow, message, this.applicationInfo.ApplicationName, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Yes))
                {
                    case System.Windows.MessageBoxResult.Yes:
                        if (!this.SaveProject().GetValueOrDefault())
                        {
                            return false;
                        }
                        break;
                    case System.Windows.MessageBoxResult.Cancel:
                        return null;
                }
            }

            try
            {
                // Undo is disabled inside the detection scope so the reset is not recorded. The
                // finally below re-enables undo on success and on exception, but the early returns
                // from the prompt happen before this try and never reach it.
                using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(false))
                {
                    this.undoManager.IsEnabled = false;
                    this.ClearProject();
                    this.projectContext.CurrentProjectFileName = null;
                    this.projectContext.CurrentlyLoadedFilePath = null;
                    this.projectContext.CurrentlyImportedFilePath = null;
                    this.changeTracker.DiscardChanges();

                    MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel freshDocument = this.storageModelFactory.CreateStorageModel();
                    this.OnLoadingProject();
                    // The only caller that passes true for clearPreviousDocumentCache.
                    // loadProjectAction runs in the queued callback after the bus has been
                    // refreshed with the new model.
                    this.LoadProject(freshDocument, true, loadProjectAction);
                    return true;
                }
            }
            catch (Exception e)
            {
                this.errorsHandler.HandleUnexpectedException(e, "{7FF2ED60-313E-4D7B-8373-CD369FA94864}", new OperationSourceInfo(MeldaZa.CoreAssets.Localizer.Strings.StringStorage));
                return false;
            }
            finally
            {
                this.undoManager.IsEnabled = true;
            }
        }
        public bool? CanDiscardChanges()
        {
            // Exposes the same three-state save prompt: true to proceed, false when the save did
            // not succeed, null when cancelled.
            return this.ConfirmSaveChangesIfPresent();
        }
        #region Call Backs

        protected void OnLoadingProject()
        {
            this.LoadingProject?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true only when the read result is non-null, valid and not cancelled. In that
        /// case the model is queued, then undo history and tracked changes are cleared so the
        /// freshly loaded project does not look modified. Every failure path clears the loaded path
        /// and queues a null model. Undo is re-enabled in finally before the detection scope is
        /// disposed.
        /// </summary>
        internal bool? LoadProjectFile(string path, OperationSourceInfo source)
        {
            var loaded = false;
            using (Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(false))
            {
                try
                {
                    this.undoManager.IsEnabled = false;
                    var loadResult = this.LoadFromPath(path, new ValidationStub());

                    if (loadResult != null && loadResult.IsValid && !loadResult.Canceled)
                    {
                        this.OnLoadingProject();
                        this.LoadProject(loadResult.Model, false);
                        this.undoManager.Clear();
                        this.changeTracker.DiscardChanges();
                        // For bundle paths, a composite memento action is opened and completed
                        // immediately on the freshly cleared undo history.
                        if (FileExtensionInfo.IsBundleFile(path))
                        {
                            this.undoManager.BeginCompositeMementoAction();
                            this.undoManager.CompleteCompositeMementoAction();
                        }

                        loaded = true;
                    }
                    else
                    {
                        // loadResult may be null here, hence the conditional access. A blank
                        // message shows no dialog.
                        if (!string.IsNullOrWhiteSpace(loadResult?.ErrorMessage))
                        {
                            this.dialogService.Error(this.OwnerWindow, loadResult.ErrorMessage);
                        }

                        this.projectContext.CurrentlyLoadedFilePath = null;
                        this.LoadProject(null, false);
                    }
                }
                catch (System.IO.FileLoadException e)
                {
                    this.projectContext.CurrentlyLoadedFilePath = null;
                    this.LoadProject(null, false);
                    this.logger.Log(MeldaZa.CoreAssets.Logger.LoggingLevel.Error, e);

                    var message = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringCouldNotOpenAProjectWrittenByAnOlderVersionOfSpWall) + Environment.NewLine;
                    message += ExceptionFormatter.GetShortDescription(e);

                    this.notificationService.PublishError(source, message);

                    this.dialogService.Show(
                      this.OwnerWindow,
                      message,
                      this.applicationInfo.ApplicationName,
                      System.Windows.MessageBoxButton.OK,
                      System.Windows.MessageBoxImage.Hand);
                }
                catch (DefaultErrorException ex)
                {
                    this.projectContext.CurrentlyLoadedFilePath = null;
                    this.LoadProject(null, false);

                    var message = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringAnErrorOccurredWhileOpeningTheFile, true) + ExceptionFormatter.GetDescription(ex);

                    this.logger.Log(MeldaZa.CoreAssets.Logger.LoggingLevel.Error, ex);
                    this.notificationService.PublishError(source, message);
                    this.dialogService.Show(
                      this.OwnerWindow,
                      message,
                      this.applicationInfo.ApplicationName,
                      System.Windows.MessageBoxButton.OK,
                      System.Windows.MessageBoxImage.Hand);
                }
                catch (Exception e)
                {
                    this.projectContext.CurrentlyLoadedFilePath = null;
                    this.LoadProject(null, false);
                    // Exceptions of any other type go to the shared handler with their own
                    // identifier string.
                    this.errorsHandler.HandleUnexpectedException(e, "{39037D78-CBD0-4300-80AE-A20D146AA8E9}", source);
                }
                finally
                {
                    this.undoManager.IsEnabled = true;
                }
            }

            return loaded;
        }

        /// <summary>
        /// This handler and the three below are attached only while StorageProvider.OpenFromPath
        /// runs in LoadFromPath. Each publishes a notification and then shows a modal box.
        /// </summary>
        private void OnUnsupportedInputProjectCreatedWithNewerApplication(object sender, EventArgs args)
        {
            var message = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringTheInputProjectIsNotSupported, addPoint: true) + Environment.NewLine;
            message += MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringTheInputProjectHasBeenCreatedWithANewerVersionOfSpWallWithDisabledBackwardAndForwardCompatibilityMode);

            // GetSourceSafe reads CurrentlyLoadedFilePath at the moment the event fires.
            this.notificationService.PublishError(this.GetSourceSafe(), message);
            this.dialogService.Show(
              this.OwnerWindow,
              message,
              this.applicationInfo.ApplicationName,
              System.Windows.MessageBoxButton.OK,
              System.Windows.MessageBoxImage.Hand);
        }

        private void OnUnsupportedInputFileNoDataFound(object sender, EventArgs args)
        {
            var message = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringTheInputProjectIsNotSupported, addPoint: true) + Environment.NewLine;
            message += MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringNoValidInputDataFound);

            this.notificationService.PublishError(this.GetSourceSafe(), message);

            this.dialogService.Show(
              this.OwnerWindow,
              message,
              this.applicationInfo.ApplicationName,
              System.Windows.MessageBoxButton.OK,
              System.Windows.MessageBoxImage.Hand);
        }

        private void OnOpenInputFileWithNewerFileVersions(object sender, EventArgs args)
        {
            var message = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringTheInputProjectHasBeenCreatedWithANewerVersionOfSpWallAndMayContainFeaturesNotAvailableInThisVersionOfSpWall);
            // Published as information, not as an error, with an asterisk icon, because loading
            // continues.
            this.notificationService.PublishInfo(this.GetSourceSafe(), message);

            this.dialogService.Show(
              this.OwnerWindow,
              message,
              this.applicationInfo.ApplicationName,
              System.Windows.MessageBoxButton.OK,
              System.Windows.MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// The answer goes back to the storage provider through args, and the default button is No.
        /// Yes sets OverwriteFile and Cancel sets Cancel. No opens a save dialog, and a blank
        /// choice from it sets Cancel while a chosen file sets SaveInSuggestedLocation with that
        /// name. Any other dialog result leaves args untouched.
        /// </summary>
        private void OnOverwriteOfInputProjectCreatedWithNewerApplicationVersion(object sender, FileActionEventArgs args)
        {
            var message = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringTheSelectedInputProjectHasBeenCreatedWithANewerVersionOfSpWall, addPoint: true);
            message += MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToQuestionForm(MeldaZa.CoreAssets.Localizer.Strings.StringWouldYouLikeToOverwriteTheExistingFile);

            var result = this.dialogService.Show(
              this.OwnerWindow,
              message,
              this.applicationInfo.ApplicationName,
              System.Windows.MessageBoxButton.YesNoCancel,
              System.Windows.MessageBoxImage.Question,
              System.Windows.MessageBoxResult.No);

            switch (result)
            {
                case System.Windows.MessageBoxResult.No:
                    var extensionFilters = new List<FileExtensionFilter>
                    {
                        new FileExtensionFilter(@"spWall input files", FileExtensionInfo.InputFileExtension)
                    };

                    // Starts in the directory of the currently loaded file if it still exists,
                    // otherwise in a recent project's directory.
                    var newFilePath = this.fileSystemService.ExecuteFileSaveDialog(new SaveFileDialogOptions(
                      extensionFilters,
                      FileExtensionInfo.InputFileExtension,
                      this.GetSuggestedDirectoryPathFromFile(this.projectContext.CurrentlyLoadedFilePath)));

                    if (string.IsNullOrWhiteSpace(newFilePath))
                    {
                        args.Action = FileAction.Cancel;
                        return;
                    }

                    args.Action = FileAction.SaveInSuggestedLocation;
                    args.FileName = newFilePath;
                    break;
                case System.Windows.MessageBoxResult.Yes:
                    args.Action = FileAction.OverwriteFile;
                    break;
                case System.Windows.MessageBoxResult.Cancel:
                    args.Action = FileAction.Cancel;
                    break;
            }
        }

        /// <summary>
        /// For a file path, loads it with the unsaved-changes prompt and adds it to the Windows
        /// jump list's recent category only on a true result, or warns that the file was not found.
        /// Otherwise args.Path is used as the initial directory of the open dialog.
        /// </summary>
        private void OnLoadProjectRequested(object sender, FilePathEventArgs args)
        {
            if (args.IsFilePath)
            {
                if (this.fileSystemService.FileExists(args.Path))
                {
                    if (this.LoadFile(args.Path, true).GetValueOrDefault())
                    {
                        System.Windows.Shell.JumpList.AddToRecentCategory(args.Path);
                    }
                }
                else
                {
                    this.dialogService.Show(
                      this.OwnerWindow,
                      MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringSorryWeCouldntFindYourFile, addPoint: true) +
                      MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringItIsPossibleItWasMovedRenamedOrDeleted),
                      this.applicationInfo.ApplicationName,
                      System.Windows.MessageBoxButton.OK,
                      System.Windows.MessageBoxImage.Warning);
                }
            }
            else
            {
                this.OpenProjectWithDialog(args.Path);
            }
        }

        private void CreateBackupIfFileExists(string filePath)
        {
            if (this.fileSystemService.FileExists(filePath))
            {
                // The suffix is appended to the full name, so Tower.dat is backed up as
                // Tower.dat.bak.
                var backupFilePath = filePath + @".bak";
                this.fileSystemService.CreateBackup(filePath, backupFilePath);
            }
        }

        /// <summary>
        /// Legacy input files are read from a stream opened here, which is disposed once
        /// ExecuteImport returns. Every other file goes through a new StorageProvider held in a
        /// local that hides the injected field. Its four events are detached in finally even if
        /// OpenFromPath throws, and the null check covers the case where the constructor itself
        /// throws.
        /// </summary>
        private ValidationResult2 LoadFromPath(string path, ValidationStub validation)
        {
            if (FileExtensionInfo.IsLegacyInputFile(path))
            {
                using (var stream = System.IO.File.OpenRead(path))
                {
                    var importCoordinator = new LegacyImportCoordinator(this.logger, stream, this.legacyImportWindow);
                    return importCoordinator.ExecuteImport();
                }
            }

            StorageProvider storageProvider = null;

            try
            {
                storageProvider = new StorageProvider();
                storageProvider.OnOverwriteOfInputProjectCreatedWithNewerApplicationVersion += this.OnOverwriteOfInputProjectCreatedWithNewerApplicationVersion;
                storageProvider.OnOpenInputFileWithNewerFileVersions += this.OnOpenInputFileWithNewerFileVersions;
                storageProvider.OnUnsupportedInputFileNoDataFound += this.OnUnsupportedInputFileNoDataFound;
                storageProvider.OnUnsupportedInputProjectCreatedWithNewerApplication += this.OnUnsupportedInputProjectCreatedWithNewerApplication;

                return storageProvider.OpenFromPath(path, validation);
            }
            finally
            {
                if (storageProvider != null)
                {
                    storageProvider.OnOverwriteOfInputProjectCreatedWithNewerApplicationVersion -= this.OnOverwriteOfInputProjectCreatedWithNewerApplicationVersion;
                    storageProvider.OnOpenInputFileWithNewerFileVersions -= this.OnOpenInputFileWithNewerFileVersions;
                    storageProvider.OnUnsupportedInputFileNoDataFound -= this.OnUnsupportedInputFileNoDataFound;
                    storageProvider.OnUnsupportedInputProjectCreatedWithNewerApplication -= this.OnUnsupportedInputProjectCreatedWithNewerApplication;
                }
            }
        }

        private OperationSourceInfo GetSourceSafe()
        {
            // CurrentlyLoadedFilePath may be null, giving a source with no file.
            return new OperationSourceInfo(MeldaZa.CoreAssets.Localizer.Strings.StringStorage, this.projectContext.CurrentlyLoadedFilePath);
        }

        /// <summary>
        /// Returns null when no path was chosen and true after a completed write. It returns false
        /// when a UserAbortException is swallowed or any other exception is reported.
        /// </summary>
        private bool? SaveProjectCore(bool retainCurrentModel)
        {
            // prevFile ends up true only when a path already existed and this is not Save As. On
            // failure it keeps that path in the context instead of clearing it.
            var prevFile = false;
            var source = this.GetSourceSafe();
            var operationWasSuccessful = false;

            try
            {
                var path = this.projectContext.CurrentlyLoadedFilePath;
                if (!string.IsNullOrEmpty(path))
                {
                    // The existing file is backed up before any prompt, and this also happens for
                    // Save As.
                    this.CreateBackupIfFileExists(path);
                    prevFile = true;
                }

                prevFile = prevFile && !retainCurrentModel;

                // Untitled projects and Save As build a suggested title and show the save dialog.
                // A blank result from the dialog means the user cancelled, and the method returns
                // null before anything is written.
                if (string.IsNullOrWhiteSpace(path) || retainCurrentModel)
                {
                    path = this.projectContext.BuildProjectTitle();
                    this.SelectProjectFilePath(ref path);
                }
                if (string.IsNullOrWhiteSpace(path))
                {
                    return null;
                }

                var currentStorageModel = this.storageModelConverter.ToStorageModel(this.projectContext.Model);

                using (var stream = this.fileSystemService.OpenWrite(path))
                {
                    // The model is always written as JSON with default compatibility settings.
                    this.storageProvider.SaveModel(currentStorageModel, stream, new CompatibilitySettings(), SaveFormat.Json);
                }

                // Changes are accepted only after the stream has been written and disposed, so a
                // failed write leaves the project marked as modified.
                this.changeTracker.AcceptChanges();
                this.projectContext.CurrentlyLoadedFilePath = path;

                Services.GuiController.IsBackstageOpen = false;
                Services.GuiController.CloseBackstage();
                this.projectHistory.AddToRecentProjects(path);
                this.projectContext.CurrentlyLoadedFilePath = path;
                if (retainCurrentModel)
                {
                    // Only Save As restarts the solver.
                    this.solverController.StartSolver();
                }

                operationWasSuccessful = true;
            }
            catch (UserAbortException)
            {
            }
            catch (Exception ex)
            {
                // A failed first save of an untitled project, or a failed Save As, clears the
                // loaded path. A failed plain save of an existing file keeps it.
                if (!prevFile)
                {
                    this.projectContext.CurrentlyLoadedFilePath = null;
                }

                this.errorsHandler.HandleUnexpectedException(ex, "{19C77A94-F67C-4F87-BE84-6D8C2B1A9F3A}", source);
            }

            return operationWasSuccessful;
        }

        /// <summary>
        /// filePath is replaced with the dialog's result, which may be blank on cancel. The
        /// suggested name is the incoming value without its extension, or the untitled string when
        /// it is blank. When the chosen file already exists, a backup is made before the caller
        /// overwrites it.
        /// </summary>
        private void SelectProjectFilePath(ref string filePath)
        {
            var extensionFilters = new List<FileExtensionFilter>
            {
                new FileExtensionFilter(@"spWall input files", FileExtensionInfo.InputFileExtension)
            };

            var suggestedFileName = string.IsNullOrWhiteSpace(filePath) ? MeldaZa.CoreAssets.Localizer.Strings.StringUntitled : Alphaleonis.Win32.Filesystem.Path.GetFileNameWithoutExtension(filePath);
            // When no existing directory comes out of the value, the suggestion falls back to a
            // recent project's directory.
            var suggestedDirectoryPath = this.GetSuggestedDirectoryPathFromFile(filePath);

            var saveFileDialogOptions = new SaveFileDialogOptions(extensionFilters, FileExtensionInfo.InputFileExtension, suggestedDirectoryPath)
            {
                InitialFileName = suggestedFileName
            };

            filePath = this.fileSystemService.ExecuteFileSaveDialog(saveFileDialogOptions);
            this.CreateBackupIfFileExists(filePath);
        }

        /// <summary>
        /// No changes gives true without a dialog, and the default button is Yes. Yes returns false
        /// unless the save returns true, so picking Yes and then cancelling the save dialog yields
        /// false. No returns true so the caller proceeds without saving, and Cancel returns null.
        /// </summary>
        private bool? ConfirmSaveChangesIfPresent()
        {
            if (this.changeTracker.HasChanges)
            {
                var message = MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToSentenceForm(MeldaZa.CoreAssets.Localizer.Strings.StringTheProjectHasBeenModifiedAndNotSaved, addPoint: true)
                              + MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.ToQuestionForm(MeldaZa.CoreAssets.Localizer.Strings.StringWouldYouLikeToSaveTheProjectFirst);

                switch (this.dialogService.Show(this.OwnerWindow, message, this.applicationInfo.ApplicationName, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Yes))
                {
                    case System.Windows.MessageBoxResult.Yes:
                        if (!this.SaveProject().GetValueOrDefault())
                        {
                            return false;
                        }
                        break;
                    case System.Windows.MessageBoxResult.Cancel:
                        return null;
                }
            }

            return true;
        }

        /// <summary>
        /// All work is queued on the application thread in a fixed order: feature warnings, then
        /// the bus refresh with the model (null after a failed load), then the caller's action.
        /// </summary>
        private void LoadProject(MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel currentModel, bool clearPreviousDocumentCache, Action loadProjectAction = null)
        {
            LayoutHelper.BeginInvokeOnApplicationThread(() =>
            {
                this.ShowFeatureWarningsIfAny();
                this.Services.MessageBus.RefreshFromStorage(currentModel, clearPreviousDocumentCache, false);
                loadProjectAction?.Invoke();
            });
        }

        /// <summary>
        /// For example, a start folder that no longer exists falls back to the first recent project
        /// whose directory exists, and to null when none exists.
        /// </summary>
        private string GetSuggestedInitialDirectoryPath(string directoryPath)
        {
            if (string.IsNullOrEmpty(directoryPath) || !this.fileSystemService.DirectoryExists(directoryPath))
            {
                var lastDirectory = this.projectHistory.RecentProjects.FirstOrDefault(x => this.fileSystemService.DirectoryExists(x.DirectoryPath));
                directoryPath = lastDirectory?.DirectoryPath;
            }

            return directoryPath;
        }

        private string GetSuggestedDirectoryPathFromFile(string filePath)
        {
            string directoryPath = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                // Only the directory part of the file path is kept, and it passes through the same
                // existence check and fallback.
                directoryPath = Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(filePath);
            }

            return this.GetSuggestedInitialDirectoryPath(directoryPath);
        }

        private void ShowFeatureWarningsIfAny()
        {
        }

        #endregion Methods
    }
}
