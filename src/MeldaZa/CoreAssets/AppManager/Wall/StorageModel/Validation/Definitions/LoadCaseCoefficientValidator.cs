/*
 * Rejects a load case coefficient whose Coefficient falls outside the load combination coefficient
 * boundary; no item metadata or custom message is set here.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class LoadCaseCoefficientValidator : PanelValidatorBase<ILoadCaseCoefficient>
    {
        public LoadCaseCoefficientValidator(ValidationContext2 context)
            : base(context) => RuleFor(x => x.Coefficient).MustBeInRange(Boundaries.LoadCombinationsBoundaries.LoadCoffiecient);
    }
}
