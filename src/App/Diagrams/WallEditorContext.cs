/*
 * Builds the wall editor's context. The constructor receives the editor's services and forwards
 * every one except the context-menu controller to the EditorContext2 base. It keeps that
 * controller for itself and exposes it through EditorContextMenu. The class also declares
 * IServiceContainer and ToolServices, but adds no members of its own besides that one property.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.SystemCommands;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.Products.Wall.Services;
using Panels;
using EditorServices;
using EditorSupport;
using ViewportState;
using WallValidation;
using Data.Validation;
using LoadCaseSelection;
using EditorContracts;
using WallTools;

namespace App.Diagrams;

internal sealed class WallEditorContext : Panels.EditorContext2, IServiceContainer, ToolServices
{
    private readonly IContextMenuController _contextMenuController;

    /// <summary>
    /// The base call does not follow this parameter order: boundsValidator is passed before
    /// toolProvider, and contextMenuController is left out. Any change to either list must keep
    /// each argument in the base parameter slot it fills.
    /// </summary>
    public WallEditorContext(
        ILogger logger,
        IDialogService dialogService,
        IFileSystemService fileSystemService,
        IUndoManager undoManager,
        IErrorsHandlingService errorsHandlingService,
        ICommandFactory commandFactory,
        IMainCommands mainCommands,
        ISystemCommandsProvider systemCommandsProvider,
        IApplicationInfoProvider applicationInfoProvider,
        INotificationService notificationService,
        ILayoutService layoutService,
        IMainWindowViewModel mainWindowViewModel,
        IWallEditorEvents wallEditorEvents,
        ISettingsManager settingsManager,
        IWallProjectContext projectContext,
        IWindowProvider windowProvider,
        ViewportManager viewportManager,
        IIntersectionCollections intersectionCollections,
        IValidatorSet validatorSet,
        StorageModelConverter storageModelConverter,
        IGeometryHolder geometryHolder,
        IMouseAndKeyboardService mouseAndKeyboardService,
        EditorService editorService,
        IOutdatableAnalysis outdatableAnalysis,
        IDefinitionFactory definitionFactory,
        IAnalyticalScopeGuard analyticalScopeGuard,
        IContextMenuController contextMenuController,
        ILeftPanelErrorChecker leftPanelErrorChecker,
        ToolsContext toolProvider,
        IBoundsValidator boundsValidator,
        LoadsContext2 loadsContext)
        : base(
            logger,
            dialogService,
            fileSystemService,
            undoManager,
            errorsHandlingService,
            commandFactory,
            mainCommands,
            systemCommandsProvider,
            applicationInfoProvider,
            notificationService,
            layoutService,
            mainWindowViewModel,
            wallEditorEvents,
            settingsManager,
            projectContext,
            windowProvider,
            viewportManager,
            intersectionCollections,
            validatorSet,
            storageModelConverter,
            geometryHolder,
            mouseAndKeyboardService,
            editorService,
            outdatableAnalysis,
            definitionFactory,
            analyticalScopeGuard,
            leftPanelErrorChecker,
            boundsValidator,
            toolProvider,
            loadsContext)
    {
        // Stored without a null check, so EditorContextMenu returns whatever was injected, null
        // included.
        _contextMenuController = contextMenuController;
    }

    /// <summary>
    /// Read-only; the readonly field means the controller cannot be replaced after construction.
    /// </summary>
    public IContextMenuController EditorContextMenu
    {
        get { return _contextMenuController; }
    }
}
