/*
 * Declares the FluentValidation rules for stiffener design criteria. The label must be present and
 * unique among the definitions the lookup returns. The longitudinal and transverse covers and the
 * minimum and maximum reinforcement ratios are range-checked. The front/back covers are checked
 * only when the layout is not circular. Every failure carries item-type-6 metadata with the code
 * of the failing property.
 */
using App.WallModelValidation;
using FluentValidation;
using FluentValidation.Resources;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using System.Collections.Generic;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class StiffenerDesignCriteriaValidator : PanelValidatorBase<IStiffenerDesignCriteriaDefinition>
    {
        public StiffenerDesignCriteriaValidator(ValidationContext2 context, System.Func<IEnumerable<IStiffenerDesignCriteriaDefinition>> totalLookups) : base(context)
        {
            RuleFor(x => x.Label).RequireValue().WithItemMetadata(MetadataFactory.CreateItemType6Metadata(ValidationErrorCode.Label));
            RuleFor(x => x.Label).MustHaveUniqueLabel(totalLookups).WithItemMetadata(MetadataFactory.CreateItemType6Metadata(ValidationErrorCode.Label));

            // Longitudinal and transverse left/right covers share the CoverLeftRight bounds, but
            // each reports its own error code.
            RuleFor(x => x.CoverLongitudinalLeftRight).MustBeInRange(Boundaries.StiffenerDesignCriteria.CoverLeftRight).WithItemMetadata(MetadataFactory.CreateItemType6Metadata(ValidationErrorCode.CoverLongitudinalLeftRight));
            // The When condition skips this check when Layout is Circular, so any value passes for
            // a circular layout; for every other layout it must lie within CoverFrontBack.
            RuleFor(x => x.CoverLongitudinalFrontBack).MustBeInRange(Boundaries.StiffenerDesignCriteria.CoverFrontBack).When(a => a.Layout != StiffenerReinforcementLayout.Circular).WithItemMetadata(MetadataFactory.CreateItemType6Metadata(ValidationErrorCode.CoverLongitudinalFrontBack));

            RuleFor(x => x.CoverTransverseLeftRight).MustBeInRange(Boundaries.StiffenerDesignCriteria.CoverLeftRight).WithItemMetadata(MetadataFactory.CreateItemType6Metadata(ValidationErrorCode.CoverTransverseLeftRight));
            // Same condition as the longitudinal front/back cover, with the transverse error code.
            RuleFor(x => x.CoverTransverseFrontBack).MustBeInRange(Boundaries.StiffenerDesignCriteria.CoverFrontBack).When(a => a.Layout != StiffenerReinforcementLayout.Circular).WithItemMetadata(MetadataFactory.CreateItemType6Metadata(ValidationErrorCode.CoverTransverseFrontBack));

            // Both ratios are checked on their own against the one ReinforcementRatio range; no
            // rule here compares the minimum with the maximum.
            RuleFor(x => x.MinReinforcementRatio).MustBeInRange(Boundaries.StiffenerDesignCriteria.ReinforcementRatio).WithItemMetadata(MetadataFactory.CreateItemType6Metadata(ValidationErrorCode.MinReinforcementRatio));
            RuleFor(x => x.MaxReinforcementRatio).MustBeInRange(Boundaries.StiffenerDesignCriteria.ReinforcementRatio).WithItemMetadata(MetadataFactory.CreateItemType6Metadata(ValidationErrorCode.MaxReinforcementRatio));
        }
    }
}
