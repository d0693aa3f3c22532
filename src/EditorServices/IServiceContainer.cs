/*
 * Gathers the editor's shared services behind one interface of read-only properties: viewports,
 * validation, undo, dialogs, files, settings, logging, rendering, and the tool and load contexts.
 * Code holding the container can reach any of them without each being passed in separately. The
 * interface declares only getters, with no method, event or setter. Which instance each property
 * returns, and when it is created, is left to the implementing class. Callers can read a property
 * at any time but cannot replace a service through it. The scope context holds nothing of its own
 * and reaches these services here.
 */
using EditorSupport;
using Data.Validation;
using LoadCaseSelection;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.SystemCommands;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.Products.Wall.Services;
using App.Diagrams;
using CustomEntities;
using ViewportState;
using WallTools;
using WallValidation;

namespace EditorServices
{
    /// <summary>
    /// The shared services of the editor (implemented by Panels.EditorContext2).
    /// </summary>
    internal interface IServiceContainer
    {
        ViewportManager Viewports { get; }

        IIntersectionCollections SnappingCache { get; }

        IValidatorSet Validators { get; }

        StorageModelConverter StorageModelConverter { get; }

        IGeometryHolder RenderingContext { get; }

        IMouseAndKeyboardService MouseAndKeyboard { get; }

        EditorService Editor { get; }

        IOutdatableAnalysis AnalyticalModelCalculator { get; }

        IDefinitionFactory DefaultDefinitions { get; }

        IAnalyticalScopeGuard UndoManagerScopeService { get; }

        ILogger Logger { get; }

        IDialogService DialogService { get; }

        IFileSystemService FileSystemService { get; }

        IUndoManager UndoManager { get; }

        IErrorsHandlingService ErrorsHandler { get; }

        IMainCommands Commands { get; }

        ISystemCommandsProvider SystemCommands { get; }

        IApplicationInfoProvider ApplicationInfo { get; }

        INotificationService NotificationService { get; }

        IMainWindowViewModel GuiController { get; }

        IWallEditorEvents MessageBus { get; }

        ISettingsManager SettingsManager { get; }

        IWallProjectContext ProjectContext { get; }

        IWindowProvider WindowLocator { get; }

        IRenderTarget Renderer { get; }

        ILeftPanelErrorChecker LeftPanelErrorsChecker { get; }

        IBoundsValidator ExtentsValidation { get; }

        ToolsContext ToolsContext { get; }

        LoadsContext2 LoadsContext { get; }
    }
}
