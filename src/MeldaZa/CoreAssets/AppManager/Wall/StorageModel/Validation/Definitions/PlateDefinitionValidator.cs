/*
 * Defines the FluentValidation rules for a plate definition, built on PanelValidatorBase with the
 * shared validation context. A plate must have a label, a thickness within the plate bounds, and
 * non-empty concrete, reinforcement and design criteria labels. When the context asks for
 * reference checks, those labels and any cracking coefficients label must also name entries in the
 * context's definitions cache. Every rule attaches item metadata carrying the matching error code.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class PlateDefinitionValidator : PanelValidatorBase<IPlateDefinition>
    {
        /// <summary>
        /// All rules are registered once here; totalLookups supplies the full set of plate
        /// definitions against which label uniqueness is checked.
        /// </summary>
        public PlateDefinitionValidator(ValidationContext2 context, Func<IEnumerable<IPlateDefinition>> totalLookups) : base(context)
        {
            RuleFor(x => x.Label).RequireValue().WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.Label));

            // Passing null for totalLookups leaves out the uniqueness rule, so only the presence
            // of a label is checked.
            if (totalLookups != null)
            {
                RuleFor(x => x.Label).MustHaveUniqueLabel(totalLookups).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.Label));
            }

            // The allowed thickness range comes from the shared plate bounds in Boundaries.
            RuleFor(item => item.Thickness).MustBeInRange(Boundaries.Plates.Thickness).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.Thickness));

            // Presence is checked in its own rule, apart from the lookup in the definitions cache
            // below.
            RuleFor(item => item.ConcreteLabel).NotNull().NotEmpty().WithMessage( Strings.StringConcreteMustBeDefined.ToValidationMessage() ).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.ConcreteLabel));
            // The dictionary is read from the cache when the validator is built, whereas the When
            // condition reads CheckDefinitionsReferences each time validation runs.
            RuleFor(item => item.ConcreteLabel).MustExistInDictionary(context.DefinitionsCache?.ConcreteDefinitions).When(x=> context.CheckDefinitionsReferences)
                                             .WithMessage(x => Strings.StringPlateDefinitionsConcreteDefinitionWithLabel0NotDefined.FormatWith(x.ConcreteLabel).ToValidationMessage()).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.ConcreteLabel));

            RuleFor(item => item.ReinforcementLabel).NotNull().NotEmpty().WithMessage(Strings.StringReinforcementMustBeDefined.ToValidationMessage()).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.ReinforcementLabel));
            RuleFor(item => item.ReinforcementLabel).MustExistInDictionary(context.DefinitionsCache?.ReinforcementDefinitions).When(x => context.CheckDefinitionsReferences)
                                                    .WithMessage(x => Strings.StringPlateDefinitionsReinforcementDefinitionWithLabel0NotDefined.FormatWith(x.ReinforcementLabel).ToValidationMessage()).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.ReinforcementLabel));

            RuleFor(item => item.DesignCriteriaLabel).NotNull().NotEmpty().WithMessage(Strings.StringDesignCriteriaMustBeDefined.ToValidationMessage()).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.DesignCriteriaLabel));
            RuleFor(item => item.DesignCriteriaLabel).MustExistInDictionary(context.DefinitionsCache?.PlateDesignCriteriaDefinitions).When(x => context.CheckDefinitionsReferences)
                                               .WithMessage(x => Strings.StringPlateDefinitionsDesignCriteriaDefinitionWithLabel0NotDefined.FormatWith(x.DesignCriteriaLabel).ToValidationMessage()).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.DesignCriteriaLabel));


            // Cracking coefficients are optional: there is no presence rule, and the lookup is
            // skipped for a null, empty or whitespace label.
            RuleFor(item => item.CrackingCoefficientsLabel).MustExistInDictionary(context.DefinitionsCache?.PlateCrackingCoefficientDefinitions).When(x => context.CheckDefinitionsReferences &&
                                                                            !string.IsNullOrWhiteSpace(x.CrackingCoefficientsLabel))
                                                   .WithMessage(x => Strings.StringPlateDefinitionsCrackingCoefficientDefinitionWithLabel0NotDefined.FormatWith(x.CrackingCoefficientsLabel).ToValidationMessage()).WithItemMetadata(MetadataFactory.CreateItemType2Metadata(ValidationErrorCode.CrackingCoefficientsLabel));

        }
    }
}
