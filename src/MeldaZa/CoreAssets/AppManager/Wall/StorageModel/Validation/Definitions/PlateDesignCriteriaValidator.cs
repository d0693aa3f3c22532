/*
 * Validates a plate design criteria definition. Its label must be present and unique across the
 * definitions returned by the lookup delegate. Reinforcement ratios and curtain locations are
 * range-checked against Boundaries.PlateDesignCriteria. Rules are registered once in the
 * constructor through FluentValidation's RuleFor and run on each validation call. Every failure is
 * tagged with metadata from CreateItemType3Metadata plus a field-specific error code, so errors
 * sharing one bound can still be told apart.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using System.Collections.Generic;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class PlateDesignCriteriaValidator : PanelValidatorBase<IPlateDesignCriteriaDefinition>
    {
        /// <summary>
        /// The lookup arrives as a delegate, so building the validator does not enumerate the
        /// definitions.
        /// </summary>
        public PlateDesignCriteriaValidator(ValidationContext2 context, System.Func<IEnumerable<IPlateDesignCriteriaDefinition>> totalPdcLookup) : base(context)
        {
            RuleFor(x => x.Label)
                .RequireValue()
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.Label));

            RuleFor(x => x.Label)
                .MustHaveUniqueLabel(totalPdcLookup)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.Label));

            // All four reinforcement ratios, minimum and maximum in both directions, share the
            // single ReinforcementRatio bound. Each ratio is tested on its own, with no rule here
            // relating a minimum to its maximum.
            RuleFor(x => x.ReinforcementMinRatioHorizontal)
                .MustBeInRange(Boundaries.PlateDesignCriteria.ReinforcementRatio)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.ReinforcementMinRatioHorizontal));

            RuleFor(x => x.ReinforcementMaxRatioHorizontal)
                .MustBeInRange(Boundaries.PlateDesignCriteria.ReinforcementRatio)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.ReinforcementMaxRatioHorizontal));

            RuleFor(x => x.ReinforcementMinRatioVertical)
                .MustBeInRange(Boundaries.PlateDesignCriteria.ReinforcementRatio)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.ReinforcementMinRatioVertical));

            RuleFor(x => x.ReinforcementMaxRatioVertical)
                .MustBeInRange(Boundaries.PlateDesignCriteria.ReinforcementRatio)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.ReinforcementMaxRatioVertical));

            // Back curtain locations are checked unconditionally, whatever the Courtains value.
            RuleFor(x => x.BackCourtainLocationHorizontal)
                .MustBeInRange(Boundaries.PlateDesignCriteria.BackCourtainLocation)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.BackCourtainLocationHorizontal));

            RuleFor(x => x.BackCourtainLocationVertical)
                .MustBeInRange(Boundaries.PlateDesignCriteria.BackCourtainLocation)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.BackCourtainLocationVertical));

            // FluentValidation applies When to the validators before it in the chain, so this
            // range check runs only when Courtains is Two. For any other Courtains value, the
            // front locations pass without being checked. WithItemMetadata comes after When and
            // still attaches to the range check.
            RuleFor(x => x.FrontCourtainLocationHorizontal)
                .MustBeInRange(Boundaries.PlateDesignCriteria.FrontCourtainLocation)
                .When(x => x.Courtains == Courtains.Two)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.FrontCourtainLocationHorizontal));

            RuleFor(x => x.FrontCourtainLocationVertical)
                .MustBeInRange(Boundaries.PlateDesignCriteria.FrontCourtainLocation)
                .When(x => x.Courtains == Courtains.Two)
                .WithItemMetadata(MetadataFactory.CreateItemType3Metadata(ValidationErrorCode.FrontCourtainLocationVertical));
        }
    }
}
