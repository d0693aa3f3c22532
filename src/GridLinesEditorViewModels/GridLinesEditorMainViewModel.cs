/*
 * Holds the state and commands for the grid-lines editing panel, coordinating a horizontal and a
 * vertical grid editor, a ribbon toolbar, a grid generator, a settings window and an import/export
 * command object, all passed to the constructor. The display toggles read and write the render
 * options of the active viewport. Each change commits any pending mouse or keyboard edit before
 * the viewport is re-rendered. Activation runs the toolbar, status bar, editors, property refresh
 * and display options in a fixed order, and deactivation commits edits before the toolbar and
 * editors shut down. Import, export and settings work is queued to the application thread, and
 * import or export failures are routed to the error handler.
 */
using EditorContracts;
using System;
using System.ComponentModel;
using App.Diagrams;
using CustomEntities;
using ImportExportCommands;
using EditorServices;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Core.Services;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.ViewModels.Settings;
using MeldaZa.Products.Wall.Viewports.API;
using Telerik.Windows.Controls;
using Wall.Editor.DisplayOptions;
using Wall.SettingsPanels;
using WallInfrastructure;

namespace GridLinesEditorViewModels
{
    internal sealed class GridLinesEditorMainViewModel : ScopeBase<IGridLinesEditorMainView>, INotifyPropertyChanged, IScopeViewModel<IGridLinesEditorMainView>, IViewHost<IGridLinesEditorMainView>, IPanelViewModel, ScopePanelViewModel
    {
        private readonly IGridGeneratorViewModel gridGenerator;
        private readonly ISettingsWindowViewModel settingsWindow;
        private readonly CommandBase importExportService;
        private readonly App.GridLines.IGridLineRibbonViewModel toolbarManager;
        private readonly IGridLinesEditorHorizontalViewModel horizontalGridEditor;
        private readonly IGridLinesEditorVerticalViewModel verticalGridEditor;
        private readonly DisplayOptionsPopupViewModel displayOptionsPopup;
        private readonly DelegateCommand addGridLineCommand;
        private readonly DelegateCommand generateGridCommand;
        private readonly DelegateCommand importGridCommand;
        private readonly DelegateCommand exportGridCommand;
        private readonly DelegateCommand openSettingsCommand;

        /// <summary>
        /// Every dependency except settingsWindow is null-checked, and the display options popup is
        /// created once, for the grids scope only.
        /// </summary>
        public GridLinesEditorMainViewModel(Lazy<IGridLinesEditorMainView> lazyView, IServiceContainer services, IGridLinesEditorHorizontalViewModel horizontalGridEditor, IGridLinesEditorVerticalViewModel verticalGridEditor, App.GridLines.IGridLineRibbonViewModel toolbarManager, IGridGeneratorViewModel gridGenerator, ISettingsWindowViewModel settingsWindow, CommandBase importExportService, DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory) : base(lazyView, services)
        {
            DisplayOptionsViewModelFactory2 factory = displayOptionsViewModelFactory ?? throw new ArgumentNullException(nameof(displayOptionsViewModelFactory));
            this.importExportService = importExportService ?? throw new ArgumentNullException(nameof(importExportService));
            this.gridGenerator = gridGenerator ?? throw new ArgumentNullException(nameof(gridGenerator));
            this.settingsWindow = settingsWindow;
            this.toolbarManager = toolbarManager ?? throw new ArgumentNullException(nameof(toolbarManager));
            this.horizontalGridEditor = horizontalGridEditor ?? throw new ArgumentNullException(nameof(horizontalGridEditor));
            this.verticalGridEditor = verticalGridEditor ?? throw new ArgumentNullException(nameof(verticalGridEditor));
            displayOptionsPopup = factory.Create(ScopeType.Grids);
            addGridLineCommand = new DelegateCommand(AddGridLine);
            generateGridCommand = new DelegateCommand(GenerateGrid);
            // Export and import get can-execute predicates, while the other three commands have
            // none.
            exportGridCommand = new DelegateCommand(ExportGrid, CanExportGrid);
            importGridCommand = new DelegateCommand(ImportGrid, CanImportGrid);
            openSettingsCommand = new DelegateCommand(OpenSettings);
            // Every tool switch on the ribbon passes through OnToolActivated, which commits
            // pending edits and clears the selection when the select tool is chosen.
            Toolbar.ToolActivated += OnToolActivated;
        }

        public App.GridLines.IGridLineRibbonViewModel Toolbar
        {
            get
            {
                return toolbarManager;
            }
        }

        public IGridLinesEditorHorizontalViewModel HorizontalGridEditor
        {
            get
            {
                return horizontalGridEditor;
            }
        }

        public IGridLinesEditorVerticalViewModel VerticalGridEditor
        {
            get
            {
                return verticalGridEditor;
            }
        }

        public DisplayOptionsPopupViewModel DisplayOptionsPopup
        {
            get
            {
                return displayOptionsPopup;
            }
        }

        public DelegateCommand AddGridLineCommand
        {
            get
            {
                return addGridLineCommand;
            }
        }

        public DelegateCommand GenerateGridCommand
        {
            get
            {
                return generateGridCommand;
            }
        }

        public DelegateCommand ImportGridCommand
        {
            get
            {
                return importGridCommand;
            }
        }

        public DelegateCommand ExportGridCommand
        {
            get
            {
                return exportGridCommand;
            }
        }

        public DelegateCommand OpenSettingsCommand
        {
            get
            {
                return openSettingsCommand;
            }
        }

        /// <summary>
        /// Each display setter does nothing when the value is unchanged; otherwise it stores the
        /// value, commits the pending edit and re-renders, and only then notifies bindings, so
        /// bound controls update after the viewport already shows the new option.
        /// </summary>
        public bool ShowLabels
        {
            get
            {
                return ViewportRenderOptions.ShowGridLabels;
            }
            set
            {
                if (ViewportRenderOptions.ShowGridLabels != value)
                {
                    ViewportRenderOptions.ShowGridLabels = value;
                    CommitAndRefresh();
                    RaisePropertyChanged("ShowLabels");
                }
            }
        }

        /// <summary>
        /// The change test uses exact double equality, so setting 12.0 when the size is already
        /// 12.0 skips the commit, the redraw and the notification, while 12.0 to 12.0001 runs all
        /// three.
        /// </summary>
        public double LabelSize
        {
            get
            {
                return ViewportRenderOptions.GridLabelSize;
            }
            set
            {
                if (ViewportRenderOptions.GridLabelSize != value)
                {
                    ViewportRenderOptions.GridLabelSize = value;
                    CommitAndRefresh();
                    RaisePropertyChanged("LabelSize");
                }
            }
        }

        public bool HideModel
        {
            get
            {
                return ViewportRenderOptions.HideModel;
            }
            set
            {
                if (ViewportRenderOptions.HideModel != value)
                {
                    ViewportRenderOptions.HideModel = value;
                    CommitAndRefresh();
                    RaisePropertyChanged("HideModel");
                }
            }
        }

        public bool ShowUnits
        {
            get
            {
                return ViewportRenderOptions.ShowGridUnits;
            }
            set
            {
                if (ViewportRenderOptions.ShowGridUnits != value)
                {
                    ViewportRenderOptions.ShowGridUnits = value;
                    CommitAndRefresh();
                    RaisePropertyChanged("ShowUnits");
                }
            }
        }

        public bool ShowDimensions
        {
            get
            {
                return ViewportRenderOptions.ShowGridDimensions;
            }
            set
            {
                if (ViewportRenderOptions.ShowGridDimensions != value)
                {
                    ViewportRenderOptions.ShowGridDimensions = value;
                    CommitAndRefresh();
                    RaisePropertyChanged("ShowDimensions");
                }
            }
        }

        /// <summary>
        /// A direct cast, so this throws InvalidCastException when the active viewport is not an
        /// IModelEditorViewport; every display property getter and setter goes through it.
        /// </summary>
        private WallRenderOptions ViewportRenderOptions
        {
            get
            {
                return ((IModelEditorViewport)Services.Viewports.ActiveViewport).EditorContext.RenderOptions;
            }
        }

        /// <summary>
        /// Unlike ViewportRenderOptions, this uses an as-cast with ?. and so yields null instead of
        /// throwing when the active viewport is not a model editor viewport.
        /// </summary>
        private EditorContext2 EditorContext
        {
            get
            {
                return (Services.Viewports.ActiveViewport as IModelEditorViewport)?.EditorContext;
            }
        }

        /// <summary>
        /// RefreshAllProperties runs after the editors are activated so that bindings re-read the
        /// render options of whichever viewport is now active; the grid scope display options are
        /// applied last, after the display mode and editor action mode are reset.
        /// </summary>
        public override void OnActivated()
        {
            Toolbar.OnActivated();
            Services.GuiController.StatusBar.ClearCoordinates();
            ActivateEditors();
            RefreshAllProperties();
            SetActiveViewportRegularDisplay();
            ResetActiveEditorActionMode();
            DisplayOptionApplier.ApplyScopeOptions(ViewportRenderOptions, Services.Renderer, ScopeType.Grids, true);
        }

        public override void OnDeactivated()
        {
            // The pending edit in this view is committed or cancelled before the toolbar and both
            // editors are deactivated, so it is finished while they are still active.
            Services.MouseAndKeyboard.CommitOrCancelEdition(View, true);
            Toolbar.OnDeactivated();
            VerticalGridEditor.OnPanelDeactivated();
            HorizontalGridEditor.OnPanelDeactivated();
        }

        /// <summary>
        /// Reports true if either editor has grid validation errors or uncommitted errors, and
        /// stops at the first true.
        /// </summary>
        public bool HasErrors()
        {
            return HorizontalGridEditor.HasGridValidationErrors || VerticalGridEditor.HasGridValidationErrors || HorizontalGridEditor.HasUncommittedErrors() || VerticalGridEditor.HasUncommittedErrors();
        }

        public void ExecuteGridLineAction(GridLineAction action)
        {
            // Delete runs the toolbar's delete command directly instead of activating the delete
            // tool; other actions are mapped through GetToolWrapper, and an unmapped action does
            // nothing.
            if (action == GridLineAction.Delete)
            {
                Toolbar.DeleteGridLineCommand.Execute(null);
                return;
            }
            ToolWrapper wrapper = GetToolWrapper(action);
            if (wrapper != null)
            {
                Toolbar.ActivateTool(wrapper);
            }
        }

        /// <summary>
        /// An action with no wrapper reports false. Delete maps to DeleteWrapper here, so its
        /// enabled state comes from the wrapper even though ExecuteGridLineAction runs it through
        /// the command.
        /// </summary>
        public bool IsGridLineActionEnabled(GridLineAction action)
        {
            ToolWrapper wrapper = GetToolWrapper(action);
            return wrapper?.IsEnabled ?? false;
        }

        public void ResetToolbarState()
        {
            Toolbar.RestoreActiveTool();
        }

        private void OnToolActivated(object sender, ToolActivatedEventArgs e)
        {
            // Clearing happens only when the select tool is the activated one and is now selected;
            // the grid selection in the editor context and the selected items in both editors are
            // all cleared.
            if (ReferenceEquals(e.Tool, Toolbar.SelectWrapper) && e.Tool.IsSelected)
            {
                EditorContext.Selection.Grid.ClearSelection(true);
                EditorContext.Selection.Grid.ClearSelection(true);
                EditorContext.Selection.Grid.ClearSelection(false);
                VerticalGridEditor.ClearSelectedItem();
                HorizontalGridEditor.ClearSelectedItem();
            }
            // Runs for every tool activation, whichever tool it is.
            CommitEdition();
        }

        /// <summary>
        /// Only Move and Delete have wrappers, and every other action maps to null.
        /// </summary>
        private ToolWrapper GetToolWrapper(GridLineAction action)
        {
            switch (action)
            {
                case GridLineAction.Move:
                    return Toolbar.MoveWrapper;
                case GridLineAction.Delete:
                    return Toolbar.DeleteWrapper;
            }
            return null;
        }

        private void CommitEdition()
        {
            Services.MouseAndKeyboard.CommitOrCancelEdition(View, true);
        }

        /// <summary>
        /// The commit comes before the render, so the redraw reflects the finished edit together
        /// with the new option.
        /// </summary>
        private void CommitAndRefresh()
        {
            CommitEdition();
            RefreshViewport();
        }

        private void RefreshViewport()
        {
            ((ViewportRenderer)Services.Renderer).RenderView(true, true, true);
        }

        private void ActivateEditors()
        {
            VerticalGridEditor.ActivatePanel(true);
            HorizontalGridEditor.ActivatePanel(true);
        }

        /// <summary>
        /// The settings panel opens later, when the queued call runs on the application thread, not
        /// within this command.
        /// </summary>
        private void OpenSettings(object parameter)
        {
            LayoutHelper.BeginInvokeOnApplicationThread(ShowGridSettings);
        }

        private bool CanImportGrid(object parameter)
        {
            return true;
        }

        private void ImportGrid(object parameter)
        {
            // The commit is synchronous, so any pending edit is in the model before the deferred
            // import runs.
            CommitEdition();
            LayoutHelper.BeginInvokeOnApplicationThread(ImportGridFile);
        }

        private bool CanExportGrid(object parameter)
        {
            return true;
        }

        private void ExportGrid(object parameter)
        {
            // The pending edit is committed right away, before the deferred export writes the
            // grid.
            CommitEdition();
            LayoutHelper.BeginInvokeOnApplicationThread(ExportGridFile);
        }

        private void GenerateGrid(object parameter)
        {
            // Pending edits are committed before the tool check; if the add-vertical tool is
            // already active it is activated again, and then the generator recalculates its
            // spacing for the current units.
            CommitEdition();
            if (ReferenceEquals(Toolbar.ActiveTool, Toolbar.AddVerticalWrapper))
            {
                Toolbar.ActivateTool(Toolbar.AddVerticalWrapper);
            }
            gridGenerator.RefreshSpacingForUnits();
        }

        private void AddGridLine(object parameter)
        {
        }

        private void ShowGridSettings()
        {
            settingsWindow.OpenPanel(SettingsPanelType.GeneralGrid);
        }

        /// <summary>
        /// On success, the properties and the viewport are refreshed so the panel shows the
        /// imported grid. On failure, the refresh is skipped, the unauthorized-access handler is
        /// tried first with a could-not-open message, and only if it declines is the exception
        /// reported as unexpected. No exception leaves this method.
        /// </summary>
        private void ImportGridFile()
        {
            try
            {
                importExportService.ImportByType(ImportType.Grids);
                RefreshAllProperties();
                RefreshViewport();
            }
            catch (Exception ex)
            {
                if (!Services.ErrorsHandler.TryHandleUnauthorizedAccessException(StringExtensions.ToErrorMessage(Strings.StringCouldNotOpenTheFile), ex, (OperationSourceInfo)Strings.StringImport))
                {
                    Services.ErrorsHandler.HandleUnexpectedException(ex, (OperationSourceInfo)Strings.StringImport);
                }
            }
        }

        /// <summary>
        /// The export mirrors the import's error handling with a could-not-save message, but it
        /// does not refresh the properties or the viewport afterwards.
        /// </summary>
        private void ExportGridFile()
        {
            try
            {
                importExportService.ExportByType(ExportType.Grids);
            }
            catch (Exception ex)
            {
                if (!Services.ErrorsHandler.TryHandleUnauthorizedAccessException(StringExtensions.ToErrorMessage(Strings.StringCouldNotSaveTheFile), ex, (OperationSourceInfo)Strings.StringExport))
                {
                    Services.ErrorsHandler.HandleUnexpectedException(ex, (OperationSourceInfo)Strings.StringExport);
                }
            }
        }
    }
}
