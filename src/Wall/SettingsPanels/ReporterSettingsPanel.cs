/*
 * Holds the editable report diagram options for a settings panel: whether to include the extrude
 * 3D view, plate/stiffener IDs, node IDs, restraints, loads and the structural grid, plus the
 * label font size. InitializeData loads them from the settings manager's ReporterSettings before
 * calling the base, and OnPanelActivated replaces them with ReporterSettings.Default.
 * CommitChanges builds a new ReporterSettings from the panel values and assigns it to the settings
 * manager. HasChanges compares the stored settings with the panel values one by one.
 */
using log4net;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Services.Settings;
using MeldaZa.Products.Wall.ViewModels.API;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using System.ComponentModel;
using Telerik.Windows.Data;
using WallInfrastructure;

namespace Wall.SettingsPanels
{
    internal sealed class ReporterSettingsPanel : SettingsPanelBase<ReporterSettingsData>,
        INotifyPropertyChanged,
        IPanelViewHost<ReporterSettingsData>,
        IViewHost<ReporterSettingsData>,
        IProjectDataPanel,
        IChangesInfo,
        IReporterSettingsPanel
    {
        private int _labelsSize;
        private bool _includeExtrude3DView;
        private bool _includePlatesAndStiffenersID;
        private bool _includeNodesID;
        private bool _includeRestraints;
        private bool _includeLoad;
        private bool _showStructuralGrid;
        /// <summary>
        /// Label font size choices, built by the base panel's CreateLabelSizes.
        /// </summary>
        private readonly RadObservableCollection<ComboItem<int>> _labelSizes;

        public ReporterSettingsPanel(System.Lazy<ReporterSettingsData> data, EditorServices.IServiceContainer editorService) : base(MeldaZa.CoreAssets.Localizer.Strings.StringReports, data, editorService)
        {
            _labelSizes = CreateLabelSizes();
        }

        public int LabelsSize
        {
            get => _labelsSize;
            set => SetProperty(ref _labelsSize, value);
        }

        public RadObservableCollection<ComboItem<int>> AllLabelSizes => _labelSizes;

        /// <summary>
        /// Only a real change raises PropertyChanging before the store and PropertyChanged after
        /// it. The other five boolean options use the same pattern.
        /// </summary>
        public bool IncludeExtrude3DView
        {
            get => _includeExtrude3DView;
            set
            {
                if (_includeExtrude3DView != value)
                {
                    RaisePropertyChanging();
                    _includeExtrude3DView = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IncludePlatesAndStiffenersID
        {
            get => _includePlatesAndStiffenersID;
            set
            {
                if (_includePlatesAndStiffenersID != value)
                {
                    RaisePropertyChanging();
                    _includePlatesAndStiffenersID = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IncludeNodesID
        {
            get => _includeNodesID;
            set
            {
                if (_includeNodesID != value)
                {
                    RaisePropertyChanging();
                    _includeNodesID = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IncludeRestraints
        {
            get => _includeRestraints;
            set
            {
                if (_includeRestraints != value)
                {
                    RaisePropertyChanging();
                    _includeRestraints = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IncludeLoad
        {
            get => _includeLoad;
            set
            {
                if (_includeLoad != value)
                {
                    RaisePropertyChanging();
                    _includeLoad = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool ShowStructuralGrid
        {
            get => _showStructuralGrid;
            set
            {
                if (_showStructuralGrid != value)
                {
                    RaisePropertyChanging();
                    _showStructuralGrid = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Values are loaded before base.InitializeData, so the base call runs with the stored
        /// settings already in place.
        /// </summary>
        public override void InitializeData()
        {
            LoadDisplaySettings();
            base.InitializeData();
        }

        /// <summary>
        /// Defaults are applied before the base activation runs. Afterwards HasChanges reports
        /// every stored value that differs from the defaults.
        /// </summary>
        public override void OnPanelActivated()
        {
            ApplyDisplaySettings(ReporterSettings.Default);
            base.OnPanelActivated();
        }

        /// <summary>
        /// A new ReporterSettings is built rather than the stored one being edited, so any of its
        /// properties not set here take the type's initial values instead of the stored ones.
        /// </summary>
        public override void CommitChanges()
        {
            base.CommitChanges();
            var reporterSettings = new ReporterSettings
            {
                IncludeDiagramExtrude3DView = this.IncludeExtrude3DView,
                IncludePlatesAndStiffenersID = this.IncludePlatesAndStiffenersID,
                IncludeDiagramNodesID = this.IncludeNodesID,
                IncludeDiagramRestraints = this.IncludeRestraints,
                IncludeDiagramLoads = this.IncludeLoad,
                DiagramShowGrid = this.ShowStructuralGrid,
                LabelFontSize = LabelsSize
            };
            // The whole new object replaces the stored reporter settings in one assignment.
            Services.SettingsManager.ReporterSettings = reporterSettings;
        }

        /// <summary>
        /// Checks the same seven values that CommitChanges writes and returns true once any of them
        /// differs.
        /// </summary>
        public bool HasChanges()
        {
            ReporterSettings reporterSettingsCurrent = Services.SettingsManager.ReporterSettings;
            return reporterSettingsCurrent.IncludeDiagramExtrude3DView != IncludeExtrude3DView
                || reporterSettingsCurrent.IncludePlatesAndStiffenersID != IncludePlatesAndStiffenersID
                || reporterSettingsCurrent.IncludeDiagramNodesID != IncludeNodesID
                || reporterSettingsCurrent.IncludeDiagramRestraints != IncludeRestraints
                || reporterSettingsCurrent.IncludeDiagramLoads != IncludeLoad
                || reporterSettingsCurrent.DiagramShowGrid != ShowStructuralGrid
                || reporterSettingsCurrent.LabelFontSize != LabelsSize;
        }

        /// <summary>
        /// Reads the stored settings and applies them through the property setters, so bound
        /// controls are notified.
        /// </summary>
        private void LoadDisplaySettings()
        {
            var settingsModel = Services.SettingsManager.ReporterSettings;
            ApplyDisplaySettings(settingsModel);
        }

        /// <summary>
        /// Used both for the stored settings and for the defaults. The boolean setters raise
        /// notifications only for values that actually change.
        /// </summary>
        private void ApplyDisplaySettings(ReporterSettings settingsModel)
        {
            IncludeExtrude3DView = settingsModel.IncludeDiagramExtrude3DView;
            IncludePlatesAndStiffenersID = settingsModel.IncludePlatesAndStiffenersID;
            IncludeNodesID = settingsModel.IncludeDiagramNodesID;
            IncludeRestraints = settingsModel.IncludeDiagramRestraints;
            IncludeLoad = settingsModel.IncludeDiagramLoads;
            ShowStructuralGrid = settingsModel.DiagramShowGrid;
            LabelsSize = settingsModel.LabelFontSize;
        }
    }
}
