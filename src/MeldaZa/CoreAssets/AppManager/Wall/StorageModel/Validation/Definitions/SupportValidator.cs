/*
 * Checks support definitions. A label must be present, and a present label must not equal the
 * label of any other support in the collection the lookup returns, where the other supports are
 * identified by Guid. Failures carry item-type-9 metadata with the Label error code.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System.Collections.Generic;
using System.Linq;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class SupportValidator : PanelValidatorBase<ISupportDefinition>
    {
        public SupportValidator(ValidationContext2 context, System.Func<IEnumerable<ISupportDefinition>> totalSupportsLookup) : base(context)
        {
            // The lookup is called each time this rule runs. The rule is skipped for a null or
            // whitespace label, which is left to the NotEmpty rule below.
            RuleFor(x => x.Label).Must((a, b) => IsUniqueInSharedWalls(a, totalSupportsLookup())).WithMessage(Strings.StringLabelIsNotUnique).When(x => !string.IsNullOrWhiteSpace(x.Label)).WithItemMetadata(MetadataFactory.CreateItemType9Metadata(ValidationErrorCode.Label));
            RuleFor(x => x.Label).NotEmpty().WithMessage(Strings.StringTheValueXCannotBeNullOrEmpty.Format("Label")).WithItemMetadata(MetadataFactory.CreateItemType9Metadata(ValidationErrorCode.Label));
        }

        private bool IsUniqueInSharedWalls(IDefinition walOpening, IEnumerable<IDefinition> totalSupports)
        {
            // A null collection counts as unique. Items with this Guid are dropped first, and
            // labels compare ordinally and case-sensitively, so "S1" beside "s1" passes.
            return totalSupports == null || totalSupports.Where(x => !string.Equals(walOpening.Guid, x.Guid)).All(otherWalOpening => !string.Equals(walOpening.Label, otherWalOpening.Label));
        }
    }
}
