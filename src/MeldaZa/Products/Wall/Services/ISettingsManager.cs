/*
 * Declares the application's user settings: drafting, grid, panel and viewport options, colors and
 * sizes, the startup unit system and design code, default units per unit system, report and
 * diagram settings, and recent projects. Clone yields a separate copy and CopyFrom takes the
 * values of another instance, so a copy can be edited and its values taken over afterwards.
 * Display values such as node sizes, node and selection colors, the move indicator and the idle
 * tool color are read-only here, while drafting and startup options can be set.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using System.Drawing;

namespace MeldaZa.Products.Wall.Services
{
    interface ISettingsManager
    {
        int NumberOfPointInCircleRendering { get; set; }

        double LeftPanelWidth { get; set; }

        global::App.Diagrams.DrawingGridControl.GridParameters DrawingGridParams { get; set; }

        DraftingSettingsModel.SnappingSettingsMemento SnappingSettings { get; set; }
        DraftingSettingsModel.DrawingGridViewModel DrawingGrid { get; set; }
        DraftingSettingsModel.DynamicInputViewModel DynamicInput { get; set; }
        DraftingSettingsModel.StatusBarSettingsMemento StatusBar { get; set; }

        MeldaZa.CoreAssets.Wall.Core.Core.Settings.GridLineSettings GridSettings { get; set; }

        MeldaZa.Products.Wall.Services.Settings.ViewControlsSettings ViewControlsSettings { get; set; }

        MeldaZa.CoreAssets.Wall.Core.Core.Settings.GeneralSettings GeneralSettings { get; set; }

        double MergingZone { get; set; }

        double MoveIndicatorStroke { get; }
        Color ToolHelperColor { get; set; }        
        Color ToolIdleColor { get;  }
        double MoveIndicatorSize { get; }

        Color NodeColor { get; }

        Color SelectionColor { get; }

        float NodeSize { get; }

        float SelectedNodeSize { get; }

        bool OrthoEnabled { get; set; }

        bool IsLeftPanelOpened { get; set; }

        MeldaZa.CoreAssets.Wall.Core.Core.Settings.ObjectsSettings ObjectsSettings { get; set; }

        MeldaZa.CoreAssets.Units.UnitSystem StartupDefaultUnitSystem { get; set; }

        /// <summary>
        /// Clone returns the interface type, so a copy can be used wherever these settings are
        /// read.
        /// </summary>
        ISettingsManager Clone();

        void CopyFrom(ISettingsManager settings);

        MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode StartupDefaultDesignCode { get; set; }

        bool StartupDefaultLoadDefinitionsFromTemplates { get; set; }

        /// <summary>
        /// Default units are held separately for each of the two unit systems.
        /// </summary>
        WallUnits UserDefaultSIMetricUnits { get; set; }

        WallUnits UserDefaultUSCustomaryUnits { get; set; }

        MeldaZa.Products.Wall.Services.Settings.ReporterSettings ReporterSettings { get; set; }

        string InitialPathForImportExport { get; set; }

        MeldaZa.Products.Wall.Services.Settings.DiagramsColorsSettings DiagramColors { get; set; }

        bool EnableViewportHardwareAcceleration { get; set; }

        bool EnableBackgroundViewportHardwareAcceleration { get; set; }

        int LargeNumberOfElementsImportMergeThreshold { get; set; }

        /// <summary>
        /// The list is exposed as a settable List&lt;string&gt;, so callers can change its entries
        /// in place as well as replace the whole list.
        /// </summary>
        List<string> RecentProjects { get; set; }

        string LastSelectedTemplateGroup{get;set;}

        int MaxNumberOfRecentDocuments { get; }

        /// <summary>
        /// RuntimeSettings is get-only, unlike most members here, and its type holds command-line
        /// options rather than stored preferences.
        /// </summary>
        EditorSupport.CommandlineOptions RuntimeSettings { get; }
    }
}
