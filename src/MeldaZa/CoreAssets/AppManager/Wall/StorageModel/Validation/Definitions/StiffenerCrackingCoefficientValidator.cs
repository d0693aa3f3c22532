/*
 * Declares the FluentValidation rules for a stiffener cracking coefficient definition. The label
 * must be present and unique across the definitions the lookup returns. Area, InertiaY, InertiaZ
 * and Torsion are each range-checked against Boundaries.StiffenerCrackingCoefficient. Each failure
 * carries item-type-7 metadata holding the code of the property that failed.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using System.Collections.Generic;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class StiffenerCrackingCoefficientValidator : PanelValidatorBase<IStiffenerCrackingCoefficientDefinition>
    {
        /// <summary>
        /// The lookup of all definitions goes to the uniqueness rule as a delegate; the constructor
        /// does not call it itself.
        /// </summary>
        public StiffenerCrackingCoefficientValidator(ValidationContext2 context, System.Func<IEnumerable<IStiffenerCrackingCoefficientDefinition>> totalStiffenerCrackingCoefficientsLookup) : base(context)
        {
            RuleFor(x => x.Label).RequireValue().WithItemMetadata(MetadataFactory.CreateItemType7Metadata(ValidationErrorCode.Label));
            // Presence and uniqueness are separate rules on Label, and both report under the Label
            // error code, so a blank label and a duplicate label are not told apart by code.
            RuleFor(x => x.Label).MustHaveUniqueLabel(totalStiffenerCrackingCoefficientsLookup).WithItemMetadata(MetadataFactory.CreateItemType7Metadata(ValidationErrorCode.Label));

            // Each of the four coefficients has its own bounds entry and error code, and no rule
            // compares them with one another.
            RuleFor(stiffCrackCoeff => stiffCrackCoeff.Area).MustBeInRange(Boundaries.StiffenerCrackingCoefficient.Area).WithItemMetadata(MetadataFactory.CreateItemType7Metadata(ValidationErrorCode.Area));
            RuleFor(stiffCrackCoeff => stiffCrackCoeff.InertiaY).MustBeInRange(Boundaries.StiffenerCrackingCoefficient.InertiaY).WithItemMetadata(MetadataFactory.CreateItemType7Metadata(ValidationErrorCode.InertiaY));
            RuleFor(stiffCrackCoeff => stiffCrackCoeff.InertiaZ).MustBeInRange(Boundaries.StiffenerCrackingCoefficient.InertiaZ).WithItemMetadata(MetadataFactory.CreateItemType7Metadata(ValidationErrorCode.InertiaZ));
            RuleFor(stiffCrackCoeff => stiffCrackCoeff.Torsion).MustBeInRange(Boundaries.StiffenerCrackingCoefficient.Torsion).WithItemMetadata(MetadataFactory.CreateItemType7Metadata(ValidationErrorCode.Torsion));
        }
    }
}
