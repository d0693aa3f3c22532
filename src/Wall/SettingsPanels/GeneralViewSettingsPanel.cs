/*
 * Holds editable copies of general view settings (label color and size, load/restraint and
 * node/stiffener symbol sizes, extrude camera type) and two view-control toggles (rotation cube,
 * coordinate sign) for a settings panel. InitializeData loads them from the settings manager's
 * current GeneralSettings and ViewControlsSettings, while OnPanelActivated overwrites them with
 * those types' Default instances. CommitChanges copies the values back into both settings objects,
 * reassigns them to the settings manager and then has the viewports set up their appearance again.
 * HasChanges compares the panel values with the stored settings one by one.
 */
using log4net;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Wall.Core.Core;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.Services.Settings;
using MeldaZa.Products.Wall.ViewModels.API;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Data;
using WallInfrastructure;

namespace Wall.SettingsPanels
{
    internal sealed class GeneralViewSettingsPanel : SettingsPanelBase<GeneralViewSettingsData>,
        INotifyPropertyChanged,
        IPanelViewHost<GeneralViewSettingsData>,
        IViewHost<GeneralViewSettingsData>,
        IProjectDataPanel,
        IChangesInfo,
        IGeneralViewSettingsPanel
    {
        private Color _labelsColor;
        private int _labelsSize;
        private bool _useDefaultTextColorForLoadAndRestraintLabels;
        private double _globalLoadsAndRestraintsSize;
        private double _globalNodesAndStiffenersSize;
        private bool _showRotationCube;
        private bool _showCoordinateSign;
        private WallCameraType _extrudeCameraType;
        /// <summary>
        /// Fixed choices for the camera combo box: isometric and perspective, each with a localized
        /// caption.
        /// </summary>
        private readonly RadObservableCollection<ComboItem<WallCameraType>> _cameraTypes;
        /// <summary>
        /// Label size choices come from the base panel's CreateLabelSizes.
        /// </summary>
        private readonly RadObservableCollection<ComboItem<int>> _labelSizes;

        public GeneralViewSettingsPanel(Lazy<GeneralViewSettingsData> data, EditorServices.IServiceContainer services)
            : base(MeldaZa.CoreAssets.Localizer.Strings.StringOptions, data, services)
        {
            _cameraTypes = new RadObservableCollection<ComboItem<WallCameraType>>
            {
                new ComboItem<WallCameraType>(WallCameraType.Isometric, MeldaZa.CoreAssets.Localizer.Strings.StringIsometric),
                new ComboItem<WallCameraType>(WallCameraType.Perspective, MeldaZa.CoreAssets.Localizer.Strings.StringPerspective)
            };
            // The camera list is filled in place above, while the label sizes come ready-built
            // from the base helper.
            _labelSizes = CreateLabelSizes();
        }

        public Color LabelsColor
        {
            get => _labelsColor;
            set => SetProperty(ref _labelsColor, value);
        }

        public int LabelsSize
        {
            get => _labelsSize;
            set => SetProperty(ref _labelsSize, value);
        }

        public RadObservableCollection<ComboItem<WallCameraType>> CameraTypes => _cameraTypes;

        public WallCameraType ExtrudeCameraType
        {
            get => _extrudeCameraType;
            set => SetProperty(ref _extrudeCameraType, value);
        }

        public RadObservableCollection<ComboItem<int>> AllLabelSizes => _labelSizes;

        public bool ShowRotationCube
        {
            get => _showRotationCube;
            set => SetProperty(ref _showRotationCube, value);
        }

        public bool ShowCoordinateSign
        {
            get => _showCoordinateSign;
            set => SetProperty(ref _showCoordinateSign, value);
        }

        public bool UseDefaultTextColorForLoadAndRestraintLabels
        {
            get => _useDefaultTextColorForLoadAndRestraintLabels;
            set => SetProperty(ref _useDefaultTextColorForLoadAndRestraintLabels, value);
        }

        /// <summary>
        /// Not routed through SetProperty, because it needs a tolerance rather than exact equality.
        /// </summary>
        public double GlobalLoadsAndRestraintsSize
        {
            get => _globalLoadsAndRestraintsSize;
            set
            {
                // Differences of 0.001 or less count as no change: the old value is kept and no
                // notification is raised. For example, with 1.0 stored, setting 1.0005 leaves 1.0,
                // while setting 1.002 stores 1.002 and notifies.
                if (Math.Abs(_globalLoadsAndRestraintsSize - value) > 0.001)
                {
                    _globalLoadsAndRestraintsSize = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double GlobalNodesAndStiffenersSize
        {
            get => _globalNodesAndStiffenersSize;
            set
            {
                // Same 0.001 tolerance as GlobalLoadsAndRestraintsSize: small steps leave both the
                // field and the bindings unchanged.
                if (Math.Abs(_globalNodesAndStiffenersSize - value) > 0.001)
                {
                    _globalNodesAndStiffenersSize = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The base commit runs first, then both settings groups are written, and only then are the
        /// viewports refreshed.
        /// </summary>
        public override void CommitChanges()
        {
            base.CommitChanges();

            // The settings object is read, changed and assigned back through the setter, so the
            // settings manager receives the updated object.
            var settings = Services.SettingsManager.GeneralSettings;
            settings.LabelsColor = this.LabelsColor;
            settings.LabelsSize = this.LabelsSize;
            settings.UseDefaultTextColorForLoadAndRestraintLabels = this.UseDefaultTextColorForLoadAndRestraintLabels;
            settings.GlobalLoadsAndRestraintSize = this.GlobalLoadsAndRestraintsSize;
            settings.GlobalNodesAndStiffenersSize = this.GlobalNodesAndStiffenersSize;
            settings.ExtrudeCameraType = this.ExtrudeCameraType;
            Services.SettingsManager.GeneralSettings = settings;

            // View-control flags live in a separate settings object and are written back the same
            // way.
            var viewControlsSettings = Services.SettingsManager.ViewControlsSettings;
            viewControlsSettings.IsCoordinateSignVisible = ShowCoordinateSign;
            viewControlsSettings.IsViewCubeVisible = ShowRotationCube;
            Services.SettingsManager.ViewControlsSettings = viewControlsSettings;

            // Runs after both settings objects are stored, so the viewports pick up the new label,
            // size and control values.
            Services.Viewports.SetupAppearance();
        }

        /// <summary>
        /// Loads stored values after the base initialization. The private overloads below are
        /// chosen by argument type, one for each settings group.
        /// </summary>
        public override void InitializeData()
        {
            base.InitializeData();
            InitializeData(Services.SettingsManager.GeneralSettings);
            InitializeData(Services.SettingsManager.ViewControlsSettings);
        }

        /// <summary>
        /// Activation fills the panel with defaults, not stored values, so HasChanges then reports
        /// a change wherever the stored settings differ from the defaults.
        /// </summary>
        public override void OnPanelActivated()
        {
            base.OnPanelActivated();
            InitializeData(GeneralSettings.Default);
            InitializeData(MeldaZa.Products.Wall.Services.Settings.ViewControlsSettings.Default);
        }

        /// <summary>
        /// Each assignment goes through its property setter, so bound controls are notified, and
        /// the two sizes are subject to their 0.001 tolerance.
        /// </summary>
        private void InitializeData(GeneralSettings settingModel)
        {
            LabelsColor = settingModel.LabelsColor;
            LabelsSize = settingModel.LabelsSize;
            UseDefaultTextColorForLoadAndRestraintLabels = settingModel.UseDefaultTextColorForLoadAndRestraintLabels;
            GlobalLoadsAndRestraintsSize = settingModel.GlobalLoadsAndRestraintSize;
            GlobalNodesAndStiffenersSize = settingModel.GlobalNodesAndStiffenersSize;
            ExtrudeCameraType = settingModel.ExtrudeCameraType;
        }

        /// <summary>
        /// The cube and coordinate-sign flags map to the panel's ShowRotationCube and
        /// ShowCoordinateSign.
        /// </summary>
        private void InitializeData(ViewControlsSettings viewControlsSettings)
        {
            ShowRotationCube = viewControlsSettings.IsViewCubeVisible;
            ShowCoordinateSign = viewControlsSettings.IsCoordinateSignVisible;
        }

        /// <summary>
        /// Returns true once any of the eight values differs from the stored settings. The double
        /// sizes are compared exactly, without the tolerance their setters use.
        /// </summary>
        public bool HasChanges()
        {
            GeneralSettings generalSettingsCurrent = Services.SettingsManager.GeneralSettings;
            ViewControlsSettings viewControlsSettingsCurrent = Services.SettingsManager.ViewControlsSettings;

            return generalSettingsCurrent.LabelsColor != LabelsColor
                || generalSettingsCurrent.LabelsSize != LabelsSize
                || generalSettingsCurrent.UseDefaultTextColorForLoadAndRestraintLabels != UseDefaultTextColorForLoadAndRestraintLabels
                || generalSettingsCurrent.GlobalLoadsAndRestraintSize != GlobalLoadsAndRestraintsSize
                || generalSettingsCurrent.GlobalNodesAndStiffenersSize != GlobalNodesAndStiffenersSize
                || generalSettingsCurrent.ExtrudeCameraType != ExtrudeCameraType
                || viewControlsSettingsCurrent.IsCoordinateSignVisible != ShowCoordinateSign
                || viewControlsSettingsCurrent.IsViewCubeVisible != ShowRotationCube;
        }
    }
}
