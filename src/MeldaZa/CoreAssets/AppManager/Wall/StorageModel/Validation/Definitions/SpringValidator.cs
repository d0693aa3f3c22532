/*
 * Declares the FluentValidation rules for a spring definition. The label must be present and
 * unique among the definitions the lookup returns. Each of Dx, Dy, Dz, Rx, Ry and Rz must fall
 * within its own entry in Boundaries.Spring. Every failure carries item-type-8 metadata with the
 * code of the failing property.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using System.Collections.Generic;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class SpringValidator : PanelValidatorBase<ISpringDefinition>
    {
        /// <summary>
        /// The lookup is handed to the uniqueness rule as a delegate rather than as a ready
        /// collection; the constructor never calls it itself.
        /// </summary>
        public SpringValidator(ValidationContext2 context, System.Func<IEnumerable<ISpringDefinition>> totalLookups) : base(context)
        {
            RuleFor(x => x.Label).RequireValue().WithItemMetadata(MetadataFactory.CreateItemType8Metadata(ValidationErrorCode.Label));
            // Presence and uniqueness are two separate rules on Label, so one label can fail both,
            // and both failures are reported under the Label error code.
            RuleFor(x => x.Label).MustHaveUniqueLabel(totalLookups).WithItemMetadata(MetadataFactory.CreateItemType8Metadata(ValidationErrorCode.Label));

            // Each component is checked against its own bounds and tagged with its own error code,
            // so a failure names the exact component.
            RuleFor(x => x.Dx).MustBeInRange(Boundaries.Spring.Dx).WithItemMetadata(MetadataFactory.CreateItemType8Metadata(ValidationErrorCode.Dx));
            RuleFor(x => x.Dy).MustBeInRange(Boundaries.Spring.Dy).WithItemMetadata(MetadataFactory.CreateItemType8Metadata(ValidationErrorCode.Dy));
            RuleFor(x => x.Dz).MustBeInRange(Boundaries.Spring.Dz).WithItemMetadata(MetadataFactory.CreateItemType8Metadata(ValidationErrorCode.Dz));
            RuleFor(x => x.Rx).MustBeInRange(Boundaries.Spring.Rx).WithItemMetadata(MetadataFactory.CreateItemType8Metadata(ValidationErrorCode.Rx));
            RuleFor(x => x.Ry).MustBeInRange(Boundaries.Spring.Ry).WithItemMetadata(MetadataFactory.CreateItemType8Metadata(ValidationErrorCode.Ry));
            RuleFor(x => x.Rz).MustBeInRange(Boundaries.Spring.Rz).WithItemMetadata(MetadataFactory.CreateItemType8Metadata(ValidationErrorCode.Rz));
        }
    }
}
