using App.WallModelValidation;
using FluentValidation;
using PlateDesign;

namespace Wall.SettingsPanels
{
    /// <summary>
    /// Rules of the grids settings panel: each edge extension lies between zero and the largest
    /// model dimension, in the project's structure length unit.
    /// </summary>
    internal sealed class GeneralGridsSettingsPanelViewModelValidator : AbstractValidator<IGridsSettingsPanel>
    {
        public GeneralGridsSettingsPanelViewModelValidator(ValidationContext2 context)
        {
            double maximum = DesignDefaults.GetLengthUpperBound(context.Units.DimensionStructure);
            RuleFor(panel => panel.EdgeExtensionVertical).InclusiveBetween(0d, maximum);
            RuleFor(panel => panel.EdgeExtensionHorizontal).InclusiveBetween(0d, maximum);
        }
    }

    /// <summary>
    /// The grid lines a label order applies to: rows (vertical lines) or columns (horizontal
    /// lines).
    /// </summary>
    internal enum LabelAxis
    {
        Row,
        Column
    }
}
