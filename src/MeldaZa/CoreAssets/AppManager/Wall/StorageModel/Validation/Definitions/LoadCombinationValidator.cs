/*
 * Applies two label rules to a load combination definition: the label must be unique among those
 * the lookup returns, and it must have a value.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using System;
using System.Collections.Generic;
using FluentValidation;
using App.WallModelValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class LoadCombinationValidator : PanelValidatorBase<ILoadCombinationDefinition>
    {
        /// <summary>
        /// itemType defaults to LoadCombination but lets the same rules tag failures as another
        /// item type; both label rules report the UniqueName code under that type.
        /// </summary>
        public LoadCombinationValidator(
            ValidationContext2 context,
            Func<IEnumerable<ILoadCombinationDefinition>> totalLoadCombinationsLookup,
            ItemType itemType = ItemType.LoadCombination
        )
            : base(context)
        {
            RuleFor(x => x.Label)
                .MustHaveUniqueLabel(totalLoadCombinationsLookup)
                .WithItemMetadata(new ValidatedItemMetadata(itemType, ValidationErrorCode.UniqueName));

            RuleFor(x => x.Label)
                .RequireValue()
                .WithItemMetadata(new ValidatedItemMetadata(itemType, ValidationErrorCode.UniqueName));
        }
    }
}
