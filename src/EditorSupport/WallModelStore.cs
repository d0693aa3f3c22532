namespace EditorSupport
{
    using System;
    using System.ComponentModel;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.Products.Wall.Model;
    using TemplateResults;

    /// <summary>
    /// Stores the current model and project file state.
    /// </summary>
    internal sealed class WallModelStore : NotifyPropertyChangedObjectBase, INotifyPropertyChanged, IWallProjectContext
    {
        #region Fields
        private WallModel model;
        private bool isChangingModel;
        private string currentlyLoadedPath;
        private string currentlyImportedPath;
        private string currentDrawingFileName;
        private TemplateRunResult templateExecutionResult;
        private bool isChangingModelExtended;
        private readonly IUndoManager undoManager;
        private bool extendedUpdating;
        private readonly DefinitionAssignments temporaryAssignments = new DefinitionAssignments();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of the model store.
        /// </summary>
        /// <param name="undoManager">Undo manager reference.</param>
        public WallModelStore(IUndoManager undoManager)
        {
            this.undoManager = undoManager;

            // Starts with an empty model so Model is never null.
            model = new WallModel();
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs after model is changed.
        /// </summary>
        public event EventHandler<ModelChangedEventArgs> ModelChanged;

        /// <summary>
        /// Occurs before model is changed.
        /// </summary>
        public event EventHandler<ModelChangedEventArgs> ModelChanging;
        #endregion

        #region Analysis

        /// <summary>
        /// Gets or sets the template execution result.
        /// </summary>
        public TemplateRunResult TemplateExecutionResult
        {
            get { return templateExecutionResult; }
            set { templateExecutionResult = value; }
        }
        #endregion

        #region Save/load/import
        /// <summary>
        /// Gets name of currently loaded project file.
        /// </summary>
        public string CurrentProjectFileName
        {
            get => this.currentDrawingFileName;
            set
            {
                // Change notifications are raised only on real changes.
                if (currentDrawingFileName != value)
                {
                    this.RaisePropertyChanging(nameof(CurrentProjectFileName));
                    this.currentDrawingFileName = value;
                    this.RaisePropertyChanged(nameof(CurrentProjectFileName));
                }
            }
        }

        /// <summary>
        /// Gets a value indicting whether project is loaded.
        /// That is, if <see cref="CurrentlyLoadedFilePath"/> is not empty path.
        /// </summary>
        public bool IsProjectLoaded => string.IsNullOrEmpty(currentlyLoadedPath) == false;

        /// <summary>
        /// Gets or sets path of current project.
        /// </summary>
        public string CurrentlyLoadedFilePath
        {
            get { return this.currentlyLoadedPath; }
            set
            {
                if (this.currentlyLoadedPath != value)
                {
                    this.RaisePropertyChanging(nameof(CurrentlyLoadedFilePath));
                    this.currentlyLoadedPath = value;

                    // Change project title to match associated file.
                    this.CurrentProjectFileName =
                        string.IsNullOrWhiteSpace(value) ?
                        MeldaZa.CoreAssets.Localizer.Strings.StringUntitled :
                        Alphaleonis.Win32.Filesystem.Path.GetFileName(value);

                    this.RaisePropertyChanged(nameof(CurrentlyLoadedFilePath));
                }
            }
        }

        /// <summary>
        /// Gets or sets path of currently imported project.
        /// </summary>
        public string CurrentlyImportedFilePath
        {
            get => this.currentlyImportedPath;
            set
            {
                if (this.currentlyImportedPath != value)
                {
                    this.RaisePropertyChanging(nameof(CurrentlyImportedFilePath));
                    this.currentlyImportedPath = value;
                    this.RaisePropertyChanged(nameof(CurrentlyImportedFilePath));
                }
            }
        }

        /// <summary>
        /// Gets suggested file name based on <see cref="CurrentlyLoadedFilePath"/>
        /// or <see cref="CurrentlyImportedFilePath"/>.
        /// </summary>
        public string BuildProjectTitle()
        {
            var value = this.CurrentlyLoadedFilePath;

            // The loaded path wins; the imported path is used only while no project file is
            // loaded.
            if (string.IsNullOrWhiteSpace(value))
            {
                value = this.CurrentlyImportedFilePath;
            }

            if (!string.IsNullOrWhiteSpace(value))
            {
                // The extension is replaced, so an imported file named wall.dxf would be suggested
                // as wall with the project extension.
                value = Alphaleonis.Win32.Filesystem.Path.ChangeExtension(
                    value,
                    ProjectFileTypes.FileExtensionInfo.InputFileExtension);

                return Alphaleonis.Win32.Filesystem.Path.GetFileName(value);
            }

            return $"Untitled.{ProjectFileTypes.FileExtensionInfo.InputFileExtension}";
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the current model.
        /// </summary>
        public WallModel Model
        {
            get { return this.model; }
            private set
            {
                // Model is never null; TryReplaceModel checks too, before raising any event.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), StringExtensions.Localize("The model cannot be null"));
                }

                // Assigning the same instance raises no notification.
                if (!ReferenceEquals(this.model, value))
                {
                    this.model = value;
                    this.RaisePropertyChanged(nameof(Model));
                }
            }
        }

        /// <summary>
        /// Gets temporary assignments which can be completed only
        /// after naming configuration loading.
        /// </summary>
        public DefinitionAssignments TemporaryAssignments => this.temporaryAssignments;

        public bool IsChangingModel
        {
            get { return this.isChangingModel; }
            private set
            {
                if (this.isChangingModel != value)
                {
                    this.isChangingModel = value;
                    this.RaisePropertyChanged(nameof(IsChangingModel));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether soft model change has occurred.
        /// </summary>
        public bool IsChangingModelExtended
        {
            get => this.isChangingModelExtended;
            set => this.isChangingModelExtended = value;
        }

        public IUndoManager UndoManager => this.undoManager;

        public bool IsUpdatingDefinitions
        {
            get => this.extendedUpdating;
            set => this.extendedUpdating = value;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Depends only on the two model change flags.
        /// </summary>
        public bool CanSaveProject() => this.IsChangingModel || this.IsChangingModelExtended;

        public bool TryReplaceModel(WallModel newModel, bool isUndoRedo)
        {
            if (newModel == null)
            {
                throw new ArgumentNullException(nameof(newModel));
            }

            var oldModel = Model;

            // Handlers of both events see IsChangingModel true; the finally block resets it even
            // if a handler throws.
            this.IsChangingModel = true;

            try
            {
                // Changing is raised while Model still returns the old instance.
                OnModelChanging(new ModelChangedEventArgs(oldModel, newModel, isUndoRedo));

                Model = newModel;

                OnModelChanged(new ModelChangedEventArgs(oldModel, newModel, isUndoRedo));
            }
            finally
            {
                this.IsChangingModel = false;
            }

            // Runs only after a successful swap, outside the try, so an exception skips it.
            WallModelHelper.ResetGeometryState(newModel, null);

            // Always true; failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// Raises model changed event.
        /// </summary>
        /// <param name="eventArgs">Arguments describing the event.</param>
        private void OnModelChanged(ModelChangedEventArgs eventArgs)
        {
            this.ModelChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Raises model changing event.
        /// </summary>
        /// <param name="eventArgs">Arguments describing the event.</param>
        private void OnModelChanging(ModelChangedEventArgs eventArgs)
        {
            this.ModelChanging?.Invoke(this, eventArgs);
        }
        #endregion
    }
}
