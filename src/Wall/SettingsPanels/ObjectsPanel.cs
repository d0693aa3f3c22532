/*
 * Edits how model objects are drawn: fifteen colours (plates, stiffeners, nodes, openings, null
 * stiffeners, springs, linear and nodal supports, contour stiffeners, stiffener border and five
 * load kinds), two widths, a border visibility flag, and the cross size and cross count for linear
 * supports. InitializeData loads Services.SettingsManager.ObjectsSettings through LoadData, and
 * OnPanelActivated loads ObjectsSettings.Default through the same helper. CommitChanges copies all
 * twenty values back, and HasChanges compares the same twenty. Several panel properties carry
 * names that differ from their settings members, so the pairings in those three methods must stay
 * in step.
 */
using System;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.ViewModels.API;
using MeldaZa.Products.Wall.ViewModels.Core.API;

namespace Wall.SettingsPanels
{
    internal sealed class ObjectsPanel :
        SettingsPanelBase<ObjectsSettingsItem>,
        IProjectDataPanel,
        IChangesInfo,
        IObjectsPanel
    {
        /// <summary>
        /// Some field names differ from their properties: _borderColor backs StiffenerBorderColor,
        /// _width backs StiffenerWidth, _showBorder backs ShowStiffenerBorder, and
        /// _linearSupportColor and _nodalSupportColor back the plural-named support colour
        /// properties.
        /// </summary>
        private Color _platesColor;
        private Color _stiffenersColor;
        private Color _nodesColor;
        private Color _openingsColor;
        private Color _nullStiffenersColor;
        private Color _springsColor;
        private Color _borderColor;
        private int _width;
        private Color _linearSupportColor;
        private Color _nodalSupportColor;
        private bool _showBorder;
        private Color _contourStiffenerColor;
        private int _contourStiffenerWidth;
        private Color _pointLoadsForceColor;
        private Color _pointLoadsMomentColor;
        private Color _lineLoadsColor;
        private Color _uniformAreaLoadsColor;
        private Color _linearAreaLoadsColor;


        /// <summary>
        /// A fixed choice list built once per panel instance during field initialisation. Each
        /// entry pairs an enum value with its display text, here the digits 5, 7 and 9.
        /// </summary>
        private readonly CustomObservableCollection<ComboItem<LinearSupportCrossSize>> _availableLinearSupportCrossSizes = new CustomObservableCollection<ComboItem<LinearSupportCrossSize>>
        {
            new ComboItem<LinearSupportCrossSize>(LinearSupportCrossSize.Five, "5"),
            new ComboItem<LinearSupportCrossSize>(LinearSupportCrossSize.Seven, "7"),
            new ComboItem<LinearSupportCrossSize>(LinearSupportCrossSize.Nine, "9"),
        };
        /// <summary>
        /// The None entry shows the localised Strings.StringNone text, and the other two show the
        /// digits 2 and 4.
        /// </summary>
        private readonly CustomObservableCollection<ComboItem<LinearSupportNumberOfCrosses>> _availableLinearSupportNoOfCrosses = new CustomObservableCollection<ComboItem<LinearSupportNumberOfCrosses>>
        {
            new ComboItem<LinearSupportNumberOfCrosses>(LinearSupportNumberOfCrosses.None, Strings.StringNone),
            new ComboItem<LinearSupportNumberOfCrosses>(LinearSupportNumberOfCrosses.Two, "2"),
            new ComboItem<LinearSupportNumberOfCrosses>(LinearSupportNumberOfCrosses.Four,"4"),
        };

        /// <summary>
        /// The current choices, normally one of the entries in the two lists above. LoadData sets
        /// them from the settings, and CommitChanges writes them back.
        /// </summary>
        private LinearSupportCrossSize _linearSupportCrossSize;
        private LinearSupportNumberOfCrosses _linearSupportNoOfCrosses;

        public CustomObservableCollection<ComboItem<LinearSupportCrossSize>> AvailableLinearSupportCrossSizes => _availableLinearSupportCrossSizes;
        public CustomObservableCollection<ComboItem<LinearSupportNumberOfCrosses>> AvailableLinearSupportNoOfCrosses => _availableLinearSupportNoOfCrosses;

        /// <summary>
        /// The title comes from Strings.StringObjects. The lists above are built by field
        /// initialisers before this empty constructor body runs.
        /// </summary>
        public ObjectsPanel(Lazy<ObjectsSettingsItem> data, EditorServices.IServiceContainer editorService) : base(Strings.StringObjects, data, editorService)
        {
        }

        /// <summary>
        /// Every property here passes its backing field by reference and its own name to
        /// SetProperty, the same pattern DiagramColorsPanel uses.
        /// </summary>
        public Color PlatesColor
        {
            get { return _platesColor; }
            set { SetProperty(ref _platesColor, value, nameof(PlatesColor)); }
        }

        public Color StiffenersColor
        {
            get { return _stiffenersColor; }
            set { SetProperty(ref _stiffenersColor, value, nameof(StiffenersColor)); }
        }

        public Color NodesColor
        {
            get { return _nodesColor; }
            set { SetProperty(ref _nodesColor, value, nameof(NodesColor)); }
        }

        public Color OpeningsColor
        {
            get { return _openingsColor; }
            set { SetProperty(ref _openingsColor, value, nameof(OpeningsColor)); }
        }

        public Color NullStiffenersColor
        {
            get { return _nullStiffenersColor; }
            set { SetProperty(ref _nullStiffenersColor, value, nameof(NullStiffenersColor)); }
        }

        public Color SpringsColor
        {
            get { return _springsColor; }
            set { SetProperty(ref _springsColor, value, nameof(SpringsColor)); }
        }

        public Color LinearSupportsColor
        {
            get { return _linearSupportColor; }
            set { SetProperty(ref _linearSupportColor, value, nameof(LinearSupportsColor)); }
        }

        public Color NodalSupportsColor
        {
            get { return _nodalSupportColor; }
            set { SetProperty(ref _nodalSupportColor, value, nameof(NodalSupportsColor)); }
        }

        /// <summary>
        /// Maps to the settings member StiffenersBorderColor, which is plural there.
        /// </summary>
        public Color StiffenerBorderColor
        {
            get { return _borderColor; }
            set { SetProperty(ref _borderColor, value, nameof(StiffenerBorderColor)); }
        }

        /// <summary>
        /// A plain int with no range check in this class, so whatever value it holds is written to
        /// the settings on commit.
        /// </summary>
        public int StiffenerWidth
        {
            get { return _width; }
            set { SetProperty(ref _width, value, nameof(StiffenerWidth)); }
        }

        public Color ContourStiffenerColor
        {
            get { return _contourStiffenerColor; }
            set { SetProperty(ref _contourStiffenerColor, value, nameof(ContourStiffenerColor)); }
        }

        public int ContourStiffenerWidth
        {
            get { return _contourStiffenerWidth; }
            set { SetProperty(ref _contourStiffenerWidth, value, nameof(ContourStiffenerWidth)); }
        }

        /// <summary>
        /// Stored separately from StiffenerBorderColor, so turning the border off in this panel
        /// leaves its colour unchanged.
        /// </summary>
        public bool ShowStiffenerBorder
        {
            get { return _showBorder; }
            set { SetProperty(ref _showBorder, value, nameof(ShowStiffenerBorder)); }
        }

        public LinearSupportCrossSize LinearSupportCrossSize
        {
            get
            {
                return _linearSupportCrossSize;
            }
            set { SetProperty(ref _linearSupportCrossSize, value, nameof(LinearSupportCrossSize)); }
        }

        public LinearSupportNumberOfCrosses LinearSupportNoOfCrosses
        {
            get
            {
                return _linearSupportNoOfCrosses;
            }
            set { SetProperty(ref _linearSupportNoOfCrosses, value, nameof(LinearSupportNoOfCrosses)); }
        }

        /// <summary>
        /// Maps to the settings member PointLoadsColor, whose name has no Force in it.
        /// </summary>
        public Color PointLoadsForceColor
        {
            get { return _pointLoadsForceColor; }
            set { SetProperty(ref _pointLoadsForceColor, value, nameof(PointLoadsForceColor)); }
        }

        public Color PointLoadsMomentColor
        {
            get { return _pointLoadsMomentColor; }
            set { SetProperty(ref _pointLoadsMomentColor, value, nameof(PointLoadsMomentColor)); }
        }

        public Color LineLoadsColor
        {
            get { return _lineLoadsColor; }
            set { SetProperty(ref _lineLoadsColor, value, nameof(LineLoadsColor)); }
        }

        public Color UniformAreaLoadsColor
        {
            get { return _uniformAreaLoadsColor; }
            set { SetProperty(ref _uniformAreaLoadsColor, value, nameof(UniformAreaLoadsColor)); }
        }

        public Color LinearAreaLoadsColor
        {
            get { return _linearAreaLoadsColor; }
            set { SetProperty(ref _linearAreaLoadsColor, value, nameof(LinearAreaLoadsColor)); }
        }

        /// <summary>
        /// Returns the inherited HasErrors value and adds no checks of its own.
        /// </summary>
        public override bool CheckHasErrors()
        {
            return HasErrors;
        }

        /// <summary>
        /// Base initialisation first, then the stored settings replace the panel's values.
        /// </summary>
        public override void InitializeData()
        {
            base.InitializeData();

            LoadData(Services.SettingsManager.ObjectsSettings);
        }

        /// <summary>
        /// Activation loads ObjectsSettings.Default after the base handler runs, so the values
        /// shown are replaced by defaults. HasChanges then reports true for any stored value that
        /// differs from its default.
        /// </summary>
        public override void OnPanelActivated()
        {
            base.OnPanelActivated();
            LoadData(ObjectsSettings.Default);
        }

        /// <summary>
        /// Unlike the other two panels, base.CommitChanges runs here before the values are copied
        /// to the settings.
        /// </summary>
        public override void CommitChanges()
        {
            base.CommitChanges();
            // os is read from the manager, changed member by member and assigned back on the last
            // line. Without that write-back, the manager keeps the new values only if the getter
            // returns a shared instance.
            var os = Services.SettingsManager.ObjectsSettings;
            os.PlatesColor = PlatesColor;
            os.StiffenersColor = StiffenersColor;
            os.NodesColor = NodesColor;
            os.OpeningsColor = OpeningsColor;
            os.NullStiffenersColor = NullStiffenersColor;
            os.StiffenerWidth = StiffenerWidth;
            os.StiffenersBorderColor = StiffenerBorderColor;
            os.ShowStiffenerBorder = ShowStiffenerBorder;
            os.ContourStiffenersColor = ContourStiffenerColor;
            os.ContourStiffenersWidth = ContourStiffenerWidth;
            os.SpringsColor = SpringsColor;
            os.LinearSupportsColor = LinearSupportsColor;
            os.NodalSupportsColor = NodalSupportsColor;
            os.LinearSupportCrossSize = LinearSupportCrossSize;
            os.LinearSupportNumberOfCrosses = LinearSupportNoOfCrosses;
            os.PointLoadsColor = PointLoadsForceColor;
            os.PointLoadsMomentColor = PointLoadsMomentColor;
            os.LineLoadsColor = LineLoadsColor;
            os.UniformAreaLoadsColor = UniformAreaLoadsColor;
            os.LinearAreaLoadsColor = LinearAreaLoadsColor;
            Services.SettingsManager.ObjectsSettings = os;
        }

        /// <summary>
        /// Twenty comparisons match the twenty assignments in CommitChanges. A value added to one
        /// method needs the same pairing here, or edits to it never count as changes.
        /// </summary>
        public bool HasChanges()
        {
            var os = Services.SettingsManager.ObjectsSettings;
            return
                os.PlatesColor != PlatesColor ||
                os.StiffenersColor != StiffenersColor ||
                os.NodesColor != NodesColor ||
                os.OpeningsColor != OpeningsColor ||
                os.NullStiffenersColor != NullStiffenersColor ||
                os.StiffenerWidth != StiffenerWidth ||
                os.StiffenersBorderColor != StiffenerBorderColor ||
                os.ContourStiffenersColor != ContourStiffenerColor ||
                os.ContourStiffenersWidth != ContourStiffenerWidth ||
                os.SpringsColor != SpringsColor ||
                os.LinearSupportsColor != LinearSupportsColor ||
                os.NodalSupportsColor != NodalSupportsColor ||
                os.LinearSupportCrossSize != LinearSupportCrossSize ||
                os.LinearSupportNumberOfCrosses != LinearSupportNoOfCrosses ||
                os.PointLoadsColor != PointLoadsForceColor ||
                os.PointLoadsMomentColor != PointLoadsMomentColor ||
                os.LineLoadsColor != LineLoadsColor ||
                os.UniformAreaLoadsColor != UniformAreaLoadsColor ||
                os.LinearAreaLoadsColor != LinearAreaLoadsColor ||
                os.ShowStiffenerBorder != ShowStiffenerBorder;
        }

        /// <summary>
        /// Every value goes through its property setter, and ClearErrors runs once, after all
        /// twenty assignments.
        /// </summary>
        private void LoadData(ObjectsSettings os)
        {
            PlatesColor = os.PlatesColor;
            StiffenersColor = os.StiffenersColor;
            NodesColor = os.NodesColor;
            OpeningsColor = os.OpeningsColor;
            NullStiffenersColor = os.NullStiffenersColor;
            StiffenerBorderColor = os.StiffenersBorderColor;
            // The settings widths need an explicit cast to int. If they are stored as
            // floating-point numbers, the cast drops the fraction, so 2.7 becomes 2.
            StiffenerWidth = (int)os.StiffenerWidth;
            ContourStiffenerColor = os.ContourStiffenersColor;
            ContourStiffenerWidth = (int)os.ContourStiffenersWidth;
            ShowStiffenerBorder = os.ShowStiffenerBorder;
            SpringsColor = os.SpringsColor;
            LinearSupportsColor = os.LinearSupportsColor;
            NodalSupportsColor = os.NodalSupportsColor;
            // The cross count is set before the cross size here, the reverse of CommitChanges.
            // Neither setter reads the other value, so the order has no effect.
            LinearSupportNoOfCrosses = os.LinearSupportNumberOfCrosses;
            LinearSupportCrossSize = os.LinearSupportCrossSize;
            PointLoadsForceColor = os.PointLoadsColor;
            PointLoadsMomentColor = os.PointLoadsMomentColor;
            LineLoadsColor = os.LineLoadsColor;
            UniformAreaLoadsColor = os.UniformAreaLoadsColor;
            LinearAreaLoadsColor = os.LinearAreaLoadsColor;
            // Runs after all the setters, so it comes after any error state the assignments above
            // may have recorded.
            ClearErrors();
        }

    }
}
