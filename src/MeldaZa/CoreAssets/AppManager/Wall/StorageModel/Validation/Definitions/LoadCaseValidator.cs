/*
 * Requires each load case definition's label to be unique among the definitions the supplied
 * lookup returns, and tags failures with UniqueName metadata.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using System;
using System.Collections.Generic;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class LoadCaseValidator : PanelValidatorBase<ILoadCaseDefinition>
    {
        /// <summary>
        /// The lookup is passed on as a function, not a list, and the metadata object is built once
        /// here and shared by every failure.
        /// </summary>
        public LoadCaseValidator(ValidationContext2 context, Func<IEnumerable<ILoadCaseDefinition>> totalLoadCasesLookup)
            : base(context) => RuleFor(x => x.Label).MustHaveUniqueLabel(totalLoadCasesLookup).WithItemMetadata(MetadataFactory.CreateItemType10Metadata(ValidationErrorCode.UniqueName));
    }
}
