/*
 * Holds an editable copy of six diagram colours for the settings dialog: the positive and negative
 * fill and boundary colours, plus the shear diagram's fill and boundary colours. InitializeData
 * loads the colours held by Services.SettingsManager.DiagramColors through LoadColors.
 * OnPanelActivated loads DiagramsColorsSettings.Default through the same helper. CommitChanges
 * writes the six values back to the manager, and HasChanges compares them with it, so a new colour
 * needs a pairing in LoadColors, CommitChanges and HasChanges.
 */
using System;
using System.Windows.Media;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Services.Settings;
using MeldaZa.Products.Wall.ViewModels.API;
using MeldaZa.Products.Wall.ViewModels.Core.API;

namespace Wall.SettingsPanels
{
    internal sealed class DiagramColorsPanel :
        SettingsPanelBase<DiagramsSettingsItem>,
        IProjectDataPanel,
        IDiagramColorsPanel,
        IChangesInfo
    {
        /// <summary>
        /// Backing fields for the six properties. Each setter passes its field by reference to
        /// SetProperty together with its own property name, so a copied setter must also change the
        /// nameof argument.
        /// </summary>
        private Color _positiveDiagramsFillColor;
        private Color _negativeDiagramsFillColor;
        private Color _positiveDiagramsBoundariesColor;
        private Color _negativeDiagramsBoundariesColor;
        private Color _shearDiagramFillColor;
        private Color _shearDiagramBoundariesColor;

        public DiagramColorsPanel(Lazy<DiagramsSettingsItem> data, EditorServices.IServiceContainer editorService) 
            : base(Strings.StringDiagrams, data, editorService) { }

        public Color PositiveDiagramsFillColor
        {
            get { return _positiveDiagramsFillColor; }
            set { SetProperty(ref _positiveDiagramsFillColor, value, nameof(PositiveDiagramsFillColor)); }
        }
        public Color NegativeDiagramsFillColor
        {
            get { return _negativeDiagramsFillColor; }
            set { SetProperty(ref _negativeDiagramsFillColor, value, nameof(NegativeDiagramsFillColor)); }
        }
        public Color PositiveDiagramsBoundariesColor
        {
            get { return _positiveDiagramsBoundariesColor; }
            set { SetProperty(ref _positiveDiagramsBoundariesColor, value, nameof(PositiveDiagramsBoundariesColor)); }
        }
        public Color NegativeDiagramsBoundariesColor
        {
            get { return _negativeDiagramsBoundariesColor; }
            set { SetProperty(ref _negativeDiagramsBoundariesColor, value, nameof(NegativeDiagramsBoundariesColor)); }
        }
        public Color ShearDiagramFillColor
        {
            get { return _shearDiagramFillColor; }
            set { SetProperty(ref _shearDiagramFillColor, value, nameof(ShearDiagramFillColor)); }
        }
        public Color ShearDiagramBoundariesColor
        {
            get { return _shearDiagramBoundariesColor; }
            set { SetProperty(ref _shearDiagramBoundariesColor, value, nameof(ShearDiagramBoundariesColor)); }
        }

        /// <summary>
        /// The shear properties map onto settings members without the Color suffix:
        /// ShearDiagramBoundariesColor goes to ShearDiagramBoundaries and ShearDiagramFillColor to
        /// ShearDiagramFill. base.CommitChanges runs only after the colours are stored.
        /// </summary>
        public override void CommitChanges()
        {
            var diagrams = Services.SettingsManager.DiagramColors;

            diagrams.NegativeDiagramsBoundariesColor = NegativeDiagramsBoundariesColor;
            diagrams.NegativeDiagramsFillColor = NegativeDiagramsFillColor;
            diagrams.PositiveDiagramsBoundariesColor = PositiveDiagramsBoundariesColor;
            diagrams.PositiveDiagramsFillColor = PositiveDiagramsFillColor;
            diagrams.ShearDiagramBoundaries = ShearDiagramBoundariesColor;
            diagrams.ShearDiagramFill = ShearDiagramFillColor;
            // The settings are read, changed and assigned back. Without this assignment, the
            // manager would keep the new colours only if its getter hands out a shared instance
            // rather than a copy.
            Services.SettingsManager.DiagramColors = diagrams;

            base.CommitChanges();
        }

        /// <summary>
        /// Base initialisation runs first, then the stored colours overwrite whatever the six
        /// fields hold.
        /// </summary>
        public override void InitializeData()
        {
            base.InitializeData();
            LoadColors(Services.SettingsManager.DiagramColors);
        }

        /// <summary>
        /// Activation loads the default colours, not the stored ones, before the base handler runs.
        /// After activation, HasChanges is true whenever a stored colour differs from its default.
        /// </summary>
        public override void OnPanelActivated()
        {
            LoadColors(DiagramsColorsSettings.Default);
            base.OnPanelActivated();
        }

        /// <summary>
        /// Compares against the manager's current colours, not the values loaded at initialisation.
        /// The || chain stops at the first difference, and the result is false only when all six
        /// match.
        /// </summary>
        public bool HasChanges()
        {
            var diagrams = Services.SettingsManager.DiagramColors;
            return
                diagrams.NegativeDiagramsBoundariesColor != NegativeDiagramsBoundariesColor ||
                diagrams.NegativeDiagramsFillColor != NegativeDiagramsFillColor ||
                diagrams.PositiveDiagramsBoundariesColor != PositiveDiagramsBoundariesColor ||
                diagrams.PositiveDiagramsFillColor != PositiveDiagramsFillColor ||
                diagrams.ShearDiagramBoundaries != ShearDiagramBoundariesColor ||
                diagrams.ShearDiagramFill != ShearDiagramFillColor;
        }

        private void LoadColors(DiagramsColorsSettings colors)
        {
            NegativeDiagramsBoundariesColor = colors.NegativeDiagramsBoundariesColor;
            NegativeDiagramsFillColor = colors.NegativeDiagramsFillColor;
            PositiveDiagramsBoundariesColor = colors.PositiveDiagramsBoundariesColor;
            PositiveDiagramsFillColor = colors.PositiveDiagramsFillColor;
            ShearDiagramFillColor = colors.ShearDiagramFill;
            ShearDiagramBoundariesColor = colors.ShearDiagramBoundaries;
        }
    }
}
