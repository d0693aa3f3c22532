/*
 * Validates a plate cracking coefficient definition: its label must be present and unique, and the
 * four coefficients are range-checked. The four coefficients cover service or ultimate, each
 * in-plane or out-of-plane. Rules are built once in the constructor through FluentValidation's
 * RuleFor and run on each validation call. Every failure is tagged with metadata from
 * CreateItemType4Metadata and the error code of its field.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using System.Collections.Generic;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class PlateCrackingCoefficientValidator : PanelValidatorBase<IPlateCrackingCoefficientDefinition>
    {
        /// <summary>
        /// The lookup is passed as a delegate, so the constructor does not enumerate it.
        /// </summary>
        public PlateCrackingCoefficientValidator(ValidationContext2 context,
            System.Func<IEnumerable<IPlateCrackingCoefficientDefinition>> totalLookups) : base(context)
        {
            RuleFor(x => x.Label)
                .RequireValue()
                .WithItemMetadata(MetadataFactory.CreateItemType4Metadata(ValidationErrorCode.Label));

            // The uniqueness check is a separate rule from the presence check above, so it has its
            // own chain and metadata, yet it reports the same ValidationErrorCode.Label.
            RuleFor(x => x.Label)
                .MustHaveUniqueLabel(totalLookups)
                .WithItemMetadata(MetadataFactory.CreateItemType4Metadata(ValidationErrorCode.Label));

            // Each coefficient has its own bound in Boundaries.PlateCrackingCoefficient, so
            // changing one limit leaves the other three checks as they are.
            RuleFor(x => x.ServiceInPlane)
                .MustBeInRange(Boundaries.PlateCrackingCoefficient.ServiceInPlane)
                .WithItemMetadata(MetadataFactory.CreateItemType4Metadata(ValidationErrorCode.ServiceInPlane));

            RuleFor(x => x.ServiceOutOfPlane)
                .MustBeInRange(Boundaries.PlateCrackingCoefficient.ServiceOutOfPlane)
                .WithItemMetadata(MetadataFactory.CreateItemType4Metadata(ValidationErrorCode.ServiceOutOfPlane));

            RuleFor(x => x.UltimateInPlane)
                .MustBeInRange(Boundaries.PlateCrackingCoefficient.UltimateInPlane)
                .WithItemMetadata(MetadataFactory.CreateItemType4Metadata(ValidationErrorCode.UltimateInPlane));

            RuleFor(x => x.UltimateOutOfPlane)
                .MustBeInRange(Boundaries.PlateCrackingCoefficient.UltimateOutOfPlane)
            .WithItemMetadata(MetadataFactory.CreateItemType4Metadata(ValidationErrorCode.UltimateOutOfPlane));
        }
    }
}
