/*
 * Validates a concrete definition by requiring a label, requiring that label to be unique across
 * all concrete definitions, and range-checking four material properties against
 * Boundaries.Concrete. All rules are registered once in the constructor through FluentValidation's
 * RuleFor and run on every validation call. Each failure carries metadata from
 * CreateItemType0Metadata plus the error code of the field it concerns.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using System.Collections.Generic;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class ConcreteValidator : PanelValidatorBase<IConcreteDefinition>
    {
        /// <summary>
        /// The lookup arrives as a delegate, not a collection, so this constructor never enumerates
        /// it. When the definitions are fetched is left to MustHaveUniqueLabel.
        /// </summary>
        public ConcreteValidator(ValidationContext2 context, System.Func<IEnumerable<IConcreteDefinition>> totalLookups) : base(context)
        {
            RuleFor(x => x.Label)
                .RequireValue()
                .WithItemMetadata(MetadataFactory.CreateItemType0Metadata(ValidationErrorCode.Label));

            // Uniqueness is a second, separate rule on Label with its own chain and metadata. Both
            // Label rules report ValidationErrorCode.Label.
            RuleFor(x => x.Label)
                .MustHaveUniqueLabel(totalLookups)
                .WithItemMetadata(MetadataFactory.CreateItemType0Metadata(ValidationErrorCode.Label));

            RuleFor(x => x.CompressiveStrength)
                .MustBeInRange(Boundaries.Concrete.CompressiveStrength)
                .WithItemMetadata(MetadataFactory.CreateItemType0Metadata(ValidationErrorCode.CompressiveStrength));

            RuleFor(x => x.DensityAndUnitWeight)
                .MustBeInRange(Boundaries.Concrete.DensityAndUnitWeight)
                .WithItemMetadata(MetadataFactory.CreateItemType0Metadata(ValidationErrorCode.DensityAndUnitWeight));

            RuleFor(x => x.PoissonRatio)
                .MustBeInRange(Boundaries.Concrete.PoissonRatio)
                .WithItemMetadata(MetadataFactory.CreateItemType0Metadata(ValidationErrorCode.PoissonRatio));

            RuleFor(x => x.YoungModulus)
                .MustBeInRange(Boundaries.Concrete.YoungModulus)
                .WithItemMetadata(MetadataFactory.CreateItemType0Metadata(ValidationErrorCode.YoungModulus));
        }
    }
}
