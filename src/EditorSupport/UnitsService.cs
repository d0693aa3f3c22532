/*
 * Converts the live model to another unit system and units. A converted storage copy of the model
 * is compared with an unconverted copy. It is then either reloaded into the editors, or only its
 * units are copied across, inside one composite undo action when the undo manager allows it. A
 * separate check recalculates editor cameras when the system or length unit changes on a non-empty
 * model.
 */
namespace EditorSupport
{
    using System.Linq;
    using Conversions;
    using MeldaZa.CoreAssets.AppManager.Wall.Services;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
    using MeldaZa.CoreAssets.Units;
    using MeldaZa.Products.Wall.Model;
    using MeldaZa.Products.Wall.Viewports.API;
    using ViewportState;
    using WallEditing;
    using WallUnitsModel;

    /// <summary>
    /// Converts the current model between unit systems.
    /// </summary>
    internal sealed class UnitsService : IUnitConversionService
    {
        #region Fields
        private readonly IWallProjectContext projectContext;
        private readonly IUndoManager undoManager;
        private readonly ViewportManager viewportManager;
        private readonly IWallEditorEvents editorEvents;
        private readonly ClipboardService clipboardService;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of the units service.
        /// </summary>
        public UnitsService(
            IWallProjectContext projectContext,
            IUndoManager undoManager,
            ViewportManager viewportManager,
            IWallEditorEvents editorEvents,
            ClipboardService clipboardService)
        {
            this.projectContext = projectContext;
            this.undoManager = undoManager;
            this.viewportManager = viewportManager;
            this.editorEvents = editorEvents;
            this.clipboardService = clipboardService;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Converts the model to the passed unit system and units.
        /// </summary>
        /// <param name="unitSystem">Target unit system.</param>
        /// <param name="units">Target units, or null to use the model's units of the system.</param>
        public void ApplyUnits(UnitSystem unitSystem, IWallUnits units = null)
        {
            // Runs before either storage snapshot is taken, so both the converted copy and the
            // comparison copy below start from the same model state.
            WallModelHelper.ApplyDefinitionChanges(this.projectContext);

            IWallUnits targetUnits = units;
            // With no units passed, the target comes from the model itself: USCustomary reads
            // EnglishUnits, and any other system reads MetricUnits.
            if (units == null)
            {
                if (unitSystem != UnitSystem.USCustomary)
                {
                    targetUnits = this.projectContext.Model.MetricUnits.ToWallUnits();
                }
                else
                {
                    targetUnits = this.projectContext.Model.EnglishUnits.ToWallUnits();
                }
            }

            // From here on units is never null, so the converter and the stored unit slot see the
            // resolved target.
            units = targetUnits;

            WallStorageModel storageModel = this.projectContext.Model.ToStorageModel();
            // The converter maps from the copy's own current units to the target, and that same
            // copy is what gets compared and reloaded below, while the live model is left as is.
            var converter = new UnitsConverter(storageModel.Units, units);
            converter.ConvertStorageModel(storageModel);
            storageModel.ModelInfo.UnitSystem = unitSystem;

            // Target units go into the slot matching the system, the same slot the null-units
            // branch above reads for that system.
            if (unitSystem == UnitSystem.USCustomary)
            {
                storageModel.EnglishUnits = new WallUnits(units);
            }
            else
            {
                storageModel.MetricUnits = new WallUnits(units);
            }

            WallStorageModel currentModel = this.projectContext.Model.ToStorageModel();
            // Read once, so the Begin call and the Complete call in finally stay paired even if an
            // exception is thrown.
            bool canPushActions = this.undoManager.CanPushMementoActions;

            try
            {
                if (canPushActions)
                {
                    this.undoManager.BeginCompositeMementoAction();
                }

                // A reload happens only when both the models and their units differ; if either
                // check finds them equal, units are just copied onto the live model via
                // CopyIntegerUnits.
                if (!WallModelHelper.AreStorageModelsEqual(currentModel, storageModel) &&
                    !WallUnitHelpers.AreUnitsEqual(currentModel.Units, storageModel.Units, false))
                {
                    // The reload is posted through BeginInvokeOnApplicationThread rather than run
                    // inline, and the lambda captures the converted copy, so that copy is what
                    // RefreshFromStorage loads.
                    LayoutHelper.BeginInvokeOnApplicationThread(() =>
                    {
                        // Clipboard items and each editor viewport's selection are cleared before
                        // the refresh, and the analytical model is rebuilt only after it.
                        this.clipboardService.ClearItems();

                        foreach (var viewport in this.viewportManager.Viewports.OfType<IModelEditorViewport>())
                        {
                            viewport.EditorContext.Selection.TryClearSelection();
                        }

                        this.editorEvents.RefreshFromStorage(storageModel, false, true);
                        this.editorEvents.RebuildAnalyticalModel();
                    });
                }
                else
                {
                    WallUnitHelpers.CopyIntegerUnits(storageModel.Units, this.projectContext.Model.Units);
                }

                // Runs in both branches, so dynamic input follows the converted units.
                this.UpdateDynamicInputUnits(storageModel);
            }
            finally
            {
                if (canPushActions)
                {
                    this.undoManager.CompleteCompositeMementoAction();
                }
            }
        }

        /// <summary>
        /// Recalculates camera positions when the length unit changes.
        /// </summary>
        /// <param name="unitSystem">Target unit system.</param>
        /// <param name="units">Target units.</param>
        /// <param name="lengthUnit">Current length unit.</param>
        /// <returns>True if the viewports were updated, false otherwise.</returns>
        public bool TryConvertLength(UnitSystem unitSystem, IWallUnits units, LengthUnit lengthUnit)
        {
            // True only when a unit change is required and the model is not empty; the same system
            // with units whose DimensionStructure equals lengthUnit returns false and leaves
            // viewports untouched.
            if (this.IsUnitChangeRequired(unitSystem, units, lengthUnit) && !this.projectContext.Model.IsModelEmpty())
            {
                foreach (IViewport viewport in this.viewportManager.Viewports)
                {
                    if (viewport is IModelEditorViewport editorViewport)
                    {
                        // Non-editor viewports are skipped; each editor recalculates its camera
                        // from the new DimensionStructure and the current length unit, then is
                        // invalidated.
                        editorViewport.Editor.RecalculateCameraPosition(units.DimensionStructure, lengthUnit);
                        editorViewport.Renderer.InvalidateEditor();
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates units shown by dynamic input of all editor viewports.
        /// </summary>
        /// <param name="storageModel">Model holding the units.</param>
        private void UpdateDynamicInputUnits(WallStorageModel storageModel)
        {
            var unitsViewModel = new WallUnitsViewModel(storageModel.Units);

            foreach (var viewport in this.viewportManager.Viewports.OfType<IModelEditorViewport>())
            {
                // X and Y fields both take the dimension structure symbol from the passed model's
                // units.
                viewport.Editor.DynamicInput.Config.XValue.Unit = unitsViewModel.Metadata.DimensionStructureSymbol.Symbol;
                viewport.Editor.DynamicInput.Config.YValue.Unit = unitsViewModel.Metadata.DimensionStructureSymbol.Symbol;
            }
        }

        /// <summary>
        /// Determines whether unit system or length unit differs from the model's.
        /// </summary>
        private bool IsUnitChangeRequired(UnitSystem unitSystem, IWallUnits units, LengthUnit lengthUnit)
        {
            // A differing unit system alone is enough; with null units only the system is
            // compared, so null units with the same system give false.
            return unitSystem != this.projectContext.Model.ModelInfo.UnitSystem ||
                (units != null && !(units.DimensionStructure == lengthUnit));
        }
        #endregion
    }
}
