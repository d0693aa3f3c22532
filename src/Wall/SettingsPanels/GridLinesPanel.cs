/*
 * Edits the grid display settings: six colours (grid lines, labels, dimension labels, major and
 * minor drawing grid, snap points), a line type and a line thickness. The constructor fills the
 * combo lists the view binds to. InitializeData then loads Services.SettingsManager.GridSettings
 * through LoadData, while OnPanelActivated loads GridLineSettings.Default through the same helper.
 * CommitChanges copies the eight editable values back to the manager, and HasChanges compares the
 * same eight, so a new setting needs a pairing in all three places.
 */
using System.Windows.Media;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.Localizer;
using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.Products.Wall.ViewModels.API;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using Telerik.Windows.Data;

namespace Wall.SettingsPanels
{
    internal sealed class GridLinesPanel :
        SettingsPanelBase<GridLinesSettingsItem>,
        IProjectDataPanel,
        IChangesInfo,
        IGridLinesPanel
    {
        /// <summary>
        /// Backing fields for the eight edited values. Each is written through its property, so a
        /// real change goes through RaisePropertyChanged.
        /// </summary>
        private Color _gridLinesColor;
        private GridLineType _lineType;
        private Color _dimensionsLabelColor;
        private Color _labelColor;
        private GridLineThickness _lineThickness;
        private Color _drawingGridColor;
        private Color _minorDrawingGridColor;
        private Color _snapPointsColor;
        /// <summary>
        /// These three combo collections are filled once in the constructor.
        /// </summary>
        private readonly RadObservableCollection<ComboItem<GridLineType>> _allGridLineTypes;
        private readonly RadObservableCollection<ComboItem<GridLineThickness>> _allGridLineThickness;
        private readonly RadObservableCollection<ComboItem<int>> _availablePrecisions;
        /// <summary>
        /// Calls RaisePropertyChanged only when the colour actually differs. Assigning the current
        /// value again, as LoadData does when stored and shown colours match, produces no
        /// notification.
        /// </summary>
        public Color GridLinesColor
        {
            get
            {
                return _gridLinesColor;
            }
            set
            {
                if (_gridLinesColor != value)
                {
                    _gridLinesColor = value;
                    RaisePropertyChanged(nameof(GridLinesColor));
                }
            }
        }
        /// <summary>
        /// Read-only access to the lists built in the constructor. The references never change, so
        /// a binding always sees the same collection instances.
        /// </summary>
        public RadObservableCollection<ComboItem<GridLineType>> AllGridLineTypes => _allGridLineTypes;
        public RadObservableCollection<ComboItem<GridLineThickness>> AllGridLineThickness => _allGridLineThickness;
        /// <summary>
        /// Each entry uses the precision as both value and text, for example value 3 with text "3".
        /// </summary>
        public RadObservableCollection<ComboItem<int>> AvailablePrecisions => _availablePrecisions;
        /// <summary>
        /// Same equality-guarded pattern as the colours. Comparing the enum with != compares its
        /// underlying values.
        /// </summary>
        public GridLineType LineType
        {
            get
            {
                return _lineType;
            }
            set
            {
                if (_lineType != value)
                {
                    _lineType = value;
                    RaisePropertyChanged(nameof(LineType));
                }
            }
        }
        public GridLineThickness LineThickness
        {
            get
            {
                return _lineThickness;
            }
            set
            {
                if (_lineThickness != value)
                {
                    _lineThickness = value;
                    RaisePropertyChanged(nameof(LineThickness));
                }
            }
        }
        public Color DimensionsLabelColor
        {
            get
            {
                return _dimensionsLabelColor;
            }
            set
            {
                if (_dimensionsLabelColor != value)
                {
                    _dimensionsLabelColor = value;
                    RaisePropertyChanged(nameof(DimensionsLabelColor));
                }
            }
        }
        public Color LabelColor
        {
            get
            {
                return _labelColor;
            }
            set
            {
                if (_labelColor != value)
                {
                    _labelColor = value;
                    RaisePropertyChanged(nameof(LabelColor));
                }
            }
        }
        public Color DrawingGridColor
        {
            get
            {
                return _drawingGridColor;
            }
            set
            {
                if (_drawingGridColor != value)
                {
                    _drawingGridColor = value;
                    RaisePropertyChanged(nameof(DrawingGridColor));
                }
            }
        }

        public Color MinorDrawingGridColor
        {
            get
            {
                return _minorDrawingGridColor;
            }
            set
            {
                if (_minorDrawingGridColor != value)
                {
                    _minorDrawingGridColor = value;
                    RaisePropertyChanged(nameof(MinorDrawingGridColor));
                }
            }
        }
        public Color SnapPointsColor
        {
            get
            {
                return _snapPointsColor;
            }
            set
            {
                if (_snapPointsColor != value)
                {
                    _snapPointsColor = value;
                    RaisePropertyChanged(nameof(SnapPointsColor));
                }
            }
        }

        /// <summary>
        /// The title comes from Strings.StringGrids, and the view data stays lazy inside the base
        /// class.
        /// </summary>
        public GridLinesPanel(Lazy<GridLinesSettingsItem> data, EditorServices.IServiceContainer editorService) : base(Strings.StringGrids, data, editorService)
        {
            _allGridLineTypes = new RadObservableCollection<ComboItem<GridLineType>>();
            // Adds one entry per value returned by Enum.GetValues, in that order, with ToString as
            // the text. A member added to GridLineType therefore appears in the list
            // automatically, labelled with its name.
            foreach (GridLineType type in Enum.GetValues(typeof(GridLineType)))
            {
                _allGridLineTypes.Add(new ComboItem<GridLineType>(type, type.ToString()));
            }
            _allGridLineThickness = new RadObservableCollection<ComboItem<GridLineThickness>>();
            // Same construction as the line types, so the thickness list follows GridLineThickness
            // member for member.
            foreach (GridLineThickness thickness in Enum.GetValues(typeof(GridLineThickness)))
            {
                _allGridLineThickness.Add(new ComboItem<GridLineThickness>(thickness, thickness.ToString()));
            }
            // Decimal places 0 to 4.
            _availablePrecisions = new RadObservableCollection<ComboItem<int>>();
            // The bound is inclusive, so the loop adds five entries, with texts "0" through "4".
            for (int precision = 0; precision <= 4; precision++)
            {
                _availablePrecisions.Add(new ComboItem<int>(precision, precision.ToString()));
            }
        }

        /// <summary>
        /// Copies the eight values in any order among themselves. base.CommitChanges runs only
        /// after the manager holds the new settings.
        /// </summary>
        public override void CommitChanges()
        {
            var settings = Services.SettingsManager.GridSettings;
            settings.GridLinesColor = GridLinesColor;
            settings.LabelColor = LabelColor;
            settings.LineType = LineType;
            settings.DimensionsLabelColor = DimensionsLabelColor;
            settings.LineThickness = LineThickness;
            settings.DrawingGridColor = DrawingGridColor;
            settings.MinorDrawingGridColor = MinorDrawingGridColor;
            settings.SnapPointsColor = SnapPointsColor;
            // Hands the modified settings back to the manager. Without it, the edits reach the
            // manager only if GridSettings returns a shared instance rather than a copy.
            Services.SettingsManager.GridSettings = settings;
            base.CommitChanges();
        }

        /// <summary>
        /// Base initialisation first, then the stored settings overwrite the fields.
        /// </summary>
        public override void InitializeData()
        {
            base.InitializeData();
            GridLineSettings settings = Services.SettingsManager.GridSettings;
            LoadData(settings);
        }

        /// <summary>
        /// Unlike InitializeData, activation loads GridLineSettings.Default, replacing both edits
        /// and stored values shown in the panel. Here the base handler runs before the reset, the
        /// reverse of DiagramColorsPanel.
        /// </summary>
        public override void OnPanelActivated()
        {
            base.OnPanelActivated();
            GridLineSettings settings = GridLineSettings.Default;
            LoadData(settings);
        }

        /// <summary>
        /// True when any of the eight values differs from the manager's current settings, for
        /// example after activation loads defaults that differ from the stored values. False only
        /// when all eight match.
        /// </summary>
        public bool HasChanges()
        {
            var settings = Services.SettingsManager.GridSettings;
            return
                settings.GridLinesColor != GridLinesColor ||
                settings.LabelColor != LabelColor ||
                settings.LineType != LineType ||
                settings.DimensionsLabelColor != DimensionsLabelColor ||
                settings.LineThickness != LineThickness ||
                settings.DrawingGridColor != DrawingGridColor ||
                settings.MinorDrawingGridColor != MinorDrawingGridColor ||
                settings.SnapPointsColor != SnapPointsColor
                ;
        }

        /// <summary>
        /// Goes through the property setters, so only values that differ from the current ones
        /// raise a change notification.
        /// </summary>
        private void LoadData(GridLineSettings settings)
        {
            GridLinesColor = settings.GridLinesColor;
            LabelColor = settings.LabelColor;
            LineType = settings.LineType;
            DimensionsLabelColor = settings.DimensionsLabelColor;
            LineThickness = settings.LineThickness;
            DrawingGridColor = settings.DrawingGridColor;
            MinorDrawingGridColor = settings.MinorDrawingGridColor;
            SnapPointsColor = settings.SnapPointsColor;
        }
    }
}
