/*
 * Exposes editor settings, most of them backed by the user settings store through base-class read
 * and write helpers. Each helper is keyed by the property's own name and given a fallback for when
 * the key is absent. Scalar values go to the store on every read and write. Several object
 * settings are read once and then served from a cache field. Snapping, drawing grid, dynamic input
 * and status bar settings are built from drafting defaults for the startup unit system and kept
 * only in memory, as are ortho mode and the grid parameters. CopyFrom and Clone refill the cache
 * fields from another manager.
 */
using App.UnitDisplay;
using App.Diagrams;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Storage.Settings;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Services.Settings;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DraftingSettingsModel;
using Palettes;
using SysColor = System.Drawing.Color;

namespace EditorSupport
{
    internal sealed class WallSettingsManager: SettingsManagerBase, ISettingsManager
    {
        /// <summary>
        /// Null until the first read of DynamicInput, a CopyFrom or a Clone. Nothing in this class
        /// writes it to the user store.
        /// </summary>
        private DynamicInputViewModel dynamicInput;
        private DrawingGridViewModel drawingGrid;
        /// <summary>
        /// Cache of the stored grid settings. The setter writes the store before replacing this
        /// field, so the cache matches what was last written.
        /// </summary>
        private GridLineSettings gridSettings;
        private SnappingSettingsMemento snappingSettings;
        private StatusBarSettingsMemento statusBar;
        private ViewControlsSettings viewControlsSettings;
        private ObjectsSettings objectsSettings;
        private GeneralSettings generalSettings;
        private ReporterSettings reporterSettings;
        private DiagramsColorsSettings diagramColors;
        /// <summary>
        /// Memory only. It starts false on every new instance, including clones, because Clone does
        /// not carry it over.
        /// </summary>
        private bool orthoEnabled;
        /// <summary>
        /// Created with each manager, so a clone, being a new manager, gets its own fresh instance
        /// instead of sharing this one.
        /// </summary>
        private readonly CommandlineOptions runtimeSettings = new CommandlineOptions();
        /// <summary>
        /// Held only in memory. Nothing in this class reads or writes it in the user store.
        /// </summary>
        // Made on first read.
        private DrawingGridControl.GridParameters drawingGridParams;
        /// <summary>
        /// Fixed at 6.0 and 2.0 and exposed read-only through MoveIndicatorSize and
        /// MoveIndicatorStroke, with no entry in the store.
        /// </summary>
        private readonly double moveIndicatorSize = 6.0;
        private readonly double moveIndicatorStroke = 2.0;

        /// <summary>
        /// Hands the logger and both providers to the base class. Clone passes the same three, so a
        /// clone reads and writes the same stores.
        /// </summary>
        public WallSettingsManager(ILogger logger, ISettingsProvider applicationSettingProvider, ISettingsProvider userSettingProvider) : base(logger, applicationSettingProvider, userSettingProvider)
        {
        }

       
        public string LastSelectedTemplateGroup
        {
            get
            {
                // Null is the fallback when no group has been saved.
                return ReadUserString(null, "LastSelectedTemplateGroup");
            }
            set
            {
                WriteUserString(value, "LastSelectedTemplateGroup");
            }
        }

        public string UserInterfaceCulture
        {
            get
            {
                return ReadUserString(AppDefaults.DefaultCulture, "UserInterfaceCulture");
            }
            set
            {
                WriteUserString(value, "UserInterfaceCulture");
            }
        }

        public List<string> RecentProjects
        {
            get
            {
                // No cached list is kept and an empty list is the fallback. Only the setter writes
                // the store.
                return ReadUserList<string>(new List<string>(), "RecentProjects");
            }
            set
            {
                WriteUserList<string>(value, "RecentProjects");
            }
        }

        public UnitSystem StartupDefaultUnitSystem
        {
            get
            {
                // Read on each access. The lazily built snapping, grid, dynamic input and status
                // bar settings use whatever value this has at their own first read.
                return ReadUserEnum<UnitSystem>(AppDefaults.DefaultUnitSystem, "StartupDefaultUnitSystem");
            }
            set
            {
                WriteUserEnum<UnitSystem>(value, "StartupDefaultUnitSystem");
            }
        }

        public DesignCode StartupDefaultDesignCode
        {
            get
            {
                return ReadUserEnum<DesignCode>(AppDefaults.DefaultDesignCode, "StartupDefaultDesignCode");
            }
            set
            {
                WriteUserEnum<DesignCode>(value, "StartupDefaultDesignCode");
            }
        }

        public bool StartupDefaultLoadDefinitionsFromTemplates
        {
            get
            {
                // Falls back to AppDefaults.ValidateOnLoad when the key is absent.
                return ReadUserBool(AppDefaults.ValidateOnLoad, "StartupDefaultLoadDefinitionsFromTemplates");
            }
            set
            {
                WriteUserBool(value, "StartupDefaultLoadDefinitionsFromTemplates");
            }
        }

        public WallUnits UserDefaultSIMetricUnits
        {
            get
            {
                // Null is passed as the fallback and nothing is cached, so each read goes to the
                // store.
                return ReadUserObject<WallUnits>(null, "UserDefaultSIMetricUnits");
            }
            set
            {
                WriteUserObject<WallUnits>(value, "UserDefaultSIMetricUnits");
            }
        }

        public WallUnits UserDefaultUSCustomaryUnits
        {
            get
            {
                return ReadUserObject<WallUnits>(null, "UserDefaultUSCustomaryUnits");
            }
            set
            {
                WriteUserObject<WallUnits>(value, "UserDefaultUSCustomaryUnits");
            }
        }

        public int NumberOfPointInCircleRendering
        {
            get
            {
                // A stored value of zero or below is replaced by 120 on read, so a stored -5 gives
                // 120. The setter writes the value as given, so such a value stays in the store.
                int pointCount = ReadUserInt(120, "NumberOfPointInCircleRendering");
                if (pointCount > 0)
                {
                    return pointCount;
                }
                return 120;
            }
            set
            {
                WriteUserInt(value, "NumberOfPointInCircleRendering");
            }
        }

        public CommandlineOptions RuntimeSettings
        {
            get
            {
                return runtimeSettings;
            }
        }

        public double LeftPanelWidth
        {
            get
            {
                // Falls back to a width of 370.0 when the key is absent.
                return ReadUserDouble(370.0, "LeftPanelWidth");
            }
            set
            {
                WriteUserDouble(value, "LeftPanelWidth");
            }
        }

        public DrawingGridControl.GridParameters DrawingGridParams
        {
            get
            {
                // Memory only: a default GridParameters is created on the first read. The setter
                // accepts null, and the next read then replaces it with a new default.
                return drawingGridParams ?? (drawingGridParams = new DrawingGridControl.GridParameters());
            }
            set
            {
                drawingGridParams = value;
            }
        }

        public GridLineSettings GridSettings
        {
            get
            {
                // The store read gets GridLineSettings.Default as its fallback, and the ?? also
                // catches a null stored value. After that the cached object is returned without
                // rereading the store.
                return gridSettings ?? (gridSettings = ReadUserObject<GridLineSettings>(GridLineSettings.Default, "GridSettings") ?? GridLineSettings.Default);
            }
            set
            {
                // No null check: assigning null writes null and clears the cache, so the next read
                // goes back to the store.
                WriteUserObject<GridLineSettings>(value, "GridSettings");
                gridSettings = value;
            }
        }

        public SnappingSettingsMemento SnappingSettings
        {
            get
            {
                // Built once, at the first read, from drafting settings created for
                // StartupDefaultUnitSystem. Nothing here writes it to the store.
                return this.snappingSettings ?? (this.snappingSettings = SnappingSettingsMemento.FromSettings(App.UnitDisplay.WallModelFactory.CreateDraftingSettings(StartupDefaultUnitSystem).SnappingSettings));
            }
            set
            {
                // A null assignment is ignored, so the getter never has to rebuild after
                // construction or a first read.
                if (value != null)
                {
                    snappingSettings = value;
                }
            }
        }

        public DrawingGridViewModel DrawingGrid
        {
            get
            {
                // Same lazy pattern as SnappingSettings: drafting defaults for the startup unit
                // system, memory only.
                return this.drawingGrid ?? (this.drawingGrid = DrawingGridViewModel.FromDrawingGridSettings(App.UnitDisplay.WallModelFactory.CreateDraftingSettings(StartupDefaultUnitSystem).DrawingGridSettings));
            }
            set
            {
                if (value != null)
                {
                    drawingGrid = value;
                }
            }
        }

        public DynamicInputViewModel DynamicInput
        {
            get
            {
                // Same lazy pattern as SnappingSettings. Changes made through the setter last only
                // as long as this instance.
                return this.dynamicInput ?? (this.dynamicInput = DynamicInputViewModel.FromDynamicInputSettings(App.UnitDisplay.WallModelFactory.CreateDraftingSettings(StartupDefaultUnitSystem).DynamicInputSettings));
            }
            set
            {
                if (value != null)
                {
                    dynamicInput = value;
                }
            }
        }

        public StatusBarSettingsMemento StatusBar
        {
            get
            {
                // Same lazy pattern as SnappingSettings, built from the status bar part of the
                // drafting defaults.
                return this.statusBar ?? (this.statusBar = StatusBarSettingsMemento.FromSettings(App.UnitDisplay.WallModelFactory.CreateDraftingSettings(StartupDefaultUnitSystem).StatusBarSettings));
            }
            set
            {
                if (value != null)
                {
                    statusBar = value;
                }
            }
        }

        public ViewControlsSettings ViewControlsSettings
        {
            get
            {
                return viewControlsSettings ?? (viewControlsSettings = ReadUserObject<ViewControlsSettings>(ViewControlsSettings.Default, "ViewControlsSettings") ?? ViewControlsSettings.Default);
            }
            set
            {
                // Unlike GridSettings, a null assignment is ignored here: it neither writes the
                // store nor clears the cache.
                if (value != null)
                {
                    WriteUserObject<ViewControlsSettings>(value, "ViewControlsSettings");
                    viewControlsSettings = value;
                }
            }
        }

        public GeneralSettings GeneralSettings
        {
            get
            {
                return generalSettings ?? (generalSettings = ReadUserObject<GeneralSettings>(GeneralSettings.Default, "GeneralSettings") ?? GeneralSettings.Default);
            }
            set
            {
                if (value != null)
                {
                    WriteUserObject<GeneralSettings>(value, "GeneralSettings");
                    generalSettings = value;
                }
            }
        }

        public double MergingZone
        {
            get
            {
                // Falls back to 0.01 when absent. Not cached, so it is read on each access.
                return ReadUserDouble(0.01, "MergingZone");
            }
            set
            {
                WriteUserDouble(value, "MergingZone");
            }
        }

        public SysColor ToolHelperColor
        {
            get
            {
                Color color = AppDefaults.DefaultHighlightColor;
                // The store holds a WPF Color. The default is rebuilt from its four channels for
                // the read, and the stored value is turned into a System.Drawing color with the
                // same A, R, G and B. The setter does the reverse.
                Color color2 = ReadUserColor(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B), "ToolHelperColor");
                return SysColor.FromArgb((int)color2.A, (int)color2.R, (int)color2.G, (int)color2.B);
            }
            set
            {
                WriteUserColor(System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B), "ToolHelperColor");
            }
        }

        public double MoveIndicatorSize
        {
            get
            {
                return this.moveIndicatorSize;
            }
        }

        public double MoveIndicatorStroke
        {
            get
            {
                return this.moveIndicatorStroke;
            }
        }

        public bool IsLeftPanelOpened
        {
            get
            {
                // Falls back to AppDefaults.ShowWarnings when the key is absent.
                return ReadUserBool(AppDefaults.ShowWarnings, "IsLeftPanelOpened");
            }
            set
            {
                WriteUserBool(value, "IsLeftPanelOpened");
            }
        }

        public SysColor NodeColor
        {
            get
            {
                // Node and selection colors and both node sizes are fixed values here, with no
                // store entry and no setter.
                return SysColor.Black;
            }
        }

        public SysColor SelectionColor
        {
            get
            {
                return SysColor.ForestGreen;
            }
        }

        public float NodeSize
        {
            get
            {
                return 6f;
            }
        }

        public float SelectedNodeSize
        {
            get
            {
                return 6f;
            }
        }

        public bool OrthoEnabled
        {
            get
            {
                // Memory only: never read from or written to the store.
                return this.orthoEnabled;
            }
            set
            {
                this.orthoEnabled = value;
            }
        }

        public ObjectsSettings ObjectsSettings
        {
            get
            {
                return objectsSettings ?? (objectsSettings = ReadUserObject<ObjectsSettings>(ObjectsSettings.Default, "ObjectsSettings") ?? ObjectsSettings.Default);
            }
            set
            {
                if (value != null)
                {
                    // Only non-null values are written and cached, as with ViewControlsSettings
                    // and GeneralSettings.
                    WriteUserObject<ObjectsSettings>(value, "ObjectsSettings");
                    objectsSettings = value;
                }
            }
        }

        public ReporterSettings ReporterSettings
        {
            get
            {
                return reporterSettings ?? (reporterSettings = ReadUserObject<ReporterSettings>(ReporterSettings.Default, "ReporterSettings") ?? ReporterSettings.Default);
            }
            set
            {
                // Compares by reference against the current value, read through the getter so the
                // cache is filled first. Assigning the instance already held does nothing. Null is
                // written and cached, so the next read loads from the store again.
                if (ReporterSettings as object != value)
                {
                    WriteUserObject<ReporterSettings>(value, "ReporterSettings");
                    reporterSettings = value;
                }
            }
        }

        public string InitialPathForImportExport
        {
            get
            {
                // The desktop folder path is looked up on every read, even when a stored value
                // exists, because it is computed before the store call.
                return ReadUserString(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "InitialPathForImportExport");
            }
            set
            {
                WriteUserString(value, "InitialPathForImportExport");
            }
        }

        public DiagramsColorsSettings DiagramColors
        {
            get
            {
                // Like GridSettings: the setter writes and caches without a null check.
                return diagramColors ?? (diagramColors = ReadUserObject<DiagramsColorsSettings>(DiagramsColorsSettings.Default, "DiagramColors") ?? DiagramsColorsSettings.Default);
            }
            set
            {
                WriteUserObject<DiagramsColorsSettings>(value, "DiagramColors");
                diagramColors = value;
            }
        }

        public bool EnableViewportHardwareAcceleration
        {
            get
            {
                // Both acceleration flags fall back to true when their keys are absent.
                return ReadUserBool(true, "EnableViewportHardwareAcceleration");
            }
            set
            {
                WriteUserBool(value, "EnableViewportHardwareAcceleration");
            }
        }

        public bool EnableBackgroundViewportHardwareAcceleration
        {
            get
            {
                return ReadUserBool(true, "EnableBackgroundViewportHardwareAcceleration");
            }
            set
            {
                WriteUserBool(value, "EnableBackgroundViewportHardwareAcceleration");
            }
        }

        public int LargeNumberOfElementsImportMergeThreshold
        {
            get
            {
                // Falls back to 2000 when the key is absent.
                return ReadUserInt(2000, "LargeNumberOfElementsImportMergeThreshold");
            }
            set
            {
                WriteUserInt(value, "LargeNumberOfElementsImportMergeThreshold");
            }
        }

        public int MaxNumberOfRecentDocuments
        {
            get
            {
                // Read-only here, with a fallback of 50. This class never writes the key, so only
                // the store itself can change the value.
                return ReadUserInt(50, "MaxNumberOfRecentDocuments");
            }
        }

        public SysColor ToolIdleColor
        {
            get
            {
                SysColor neutralColor = DrawingConstants.NeutralColor;
                // Same conversions as ToolHelperColor, except the default is
                // DrawingConstants.NeutralColor, a System.Drawing color that is turned into a WPF
                // one for the store call.
                Color color = ReadUserColor(System.Windows.Media.Color.FromArgb(neutralColor.A, neutralColor.R, neutralColor.G, neutralColor.B), "ToolIdleColor");
                return SysColor.FromArgb((int)color.A, (int)color.R, (int)color.G, (int)color.B);
            }
            set
            {
                WriteUserColor(System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B), "ToolIdleColor");
            }
        }

        /// <summary>
        /// Replaces the ten cache fields from the source manager without writing the store, so the
        /// new values live only in this instance until their setters are used. Reading the source's
        /// properties fills the source's own caches first, so any it never loaded are read from its
        /// store or defaults now. Scalar settings, OrthoEnabled and DrawingGridParams are left
        /// unchanged.
        /// </summary>
        public void CopyFrom(ISettingsManager
             settings)
        {
            // The view-model settings are rebuilt from the source's underlying settings types
            // rather than assigned directly.
            dynamicInput = DynamicInputViewModel.FromDynamicInputSettings(settings.DynamicInput.ToDynamicInputSettings());
            drawingGrid = DrawingGridViewModel.FromDrawingGridSettings(settings.DrawingGrid.ToDrawingGridSettings());
            // The other object settings come through each type's Clone or a constructor that takes
            // the source object.
            gridSettings = settings.GridSettings.Clone();
            objectsSettings = new ObjectsSettings(settings.ObjectsSettings);
            reporterSettings = settings.ReporterSettings.Clone();
            generalSettings = new GeneralSettings(settings.GeneralSettings);
            diagramColors = new DiagramsColorsSettings(settings.DiagramColors);
            statusBar = StatusBarSettingsMemento.FromSettings(settings.StatusBar.ToSettings());
            snappingSettings = SnappingSettingsMemento.FromSettings(settings.SnappingSettings.ToSettings());
            viewControlsSettings = new ViewControlsSettings(settings.ViewControlsSettings);
        }

        /// <summary>
        /// Creates a manager over the same logger and providers and fills the same ten cache fields
        /// as CopyFrom. It reads this instance's getters, so any uncached value is loaded or
        /// defaulted first. Ortho mode and grid parameters are not carried over.
        /// </summary>
        public ISettingsManager Clone()
        {
            WallSettingsManager item = new WallSettingsManager(Logger, ApplicationSettingProvider, UserSettingProvider);
            item.dynamicInput = DynamicInputViewModel.FromDynamicInputSettings(DynamicInput.ToDynamicInputSettings());
            item.drawingGrid = DrawingGridViewModel.FromDrawingGridSettings(DrawingGrid.ToDrawingGridSettings());
            item.gridSettings = GridSettings.Clone();
            item.objectsSettings = new ObjectsSettings(ObjectsSettings);
            item.reporterSettings = ReporterSettings.Clone();
            item.generalSettings = new GeneralSettings(GeneralSettings);
            item.diagramColors = new DiagramsColorsSettings(DiagramColors);
            item.statusBar = StatusBarSettingsMemento.FromSettings(StatusBar.ToSettings());
            item.snappingSettings = SnappingSettingsMemento.FromSettings(SnappingSettings.ToSettings());
            item.viewControlsSettings = new ViewControlsSettings(ViewControlsSettings);
            return item;
        }
    }


}
