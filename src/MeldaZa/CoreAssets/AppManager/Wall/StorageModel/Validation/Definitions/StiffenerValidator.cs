/*
 * Checks stiffener definitions with FluentValidation rules that are all declared in the
 * constructor. Every rule tags its failures with item metadata that carries the error code of the
 * property it checks. The label must be present and unique, and each dimension and flange size
 * must fall within its bounds under Boundaries.Stiffeners. References to concrete, reinforcement,
 * design criteria and cracking coefficients are looked up in the context's definitions cache, but
 * only when the context's CheckDefinitionsReferences flag is set. Round sections also get a check
 * that their design criteria uses a circular layout.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System;
using System.Collections.Generic;
using System.Linq;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class StiffenerValidator : PanelValidatorBase<IStiffenerDefinition>
    {
        /// <summary>
        /// The design-criteria collection is passed as a function and called inside the
        /// round-section rule, so it is read when validation runs rather than when the validator is
        /// built.
        /// </summary>
        public StiffenerValidator(ValidationContext2 context, Func<IEnumerable<IStiffenerDefinition>> totalLookups,
                                  Func<IEnumerable<IStiffenerDesignCriteriaDefinition>> stiffenerDesignCriterias) : base(context)
        {
            RuleFor(x => x.Label).RequireValue()
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.Label));

            // Uniqueness is judged against the collection returned by totalLookups.
            RuleFor(x => x.Label).MustHaveUniqueLabel(totalLookups)
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.Label));

            // Each dimension and flange property has its own bounds entry, so changing one limit
            // affects only that property's rule.
            RuleFor(x => x.DimensionD).MustBeInRange(Boundaries.Stiffeners.DimensionD)
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.DimensionD));

            RuleFor(x => x.DimensionB).MustBeInRange(Boundaries.Stiffeners.DimensionB)
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.DimensionB));

            RuleFor(x => x.FlangeWidthLeft).MustBeInRange(Boundaries.Stiffeners.FlangeWidthLeft)
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.FlangeWidthLeft));

            RuleFor(x => x.FlangeWidthRight).MustBeInRange(Boundaries.Stiffeners.FlangeWidthRight)
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.FlangeWidthRight));

            RuleFor(x => x.FlangeThicknessLeft).MustBeInRange(Boundaries.Stiffeners.FlangeThicknessLeft)
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.FlangeThicknessLeft));

            RuleFor(x => x.FlangeThicknessRight).MustBeInRange(Boundaries.Stiffeners.FlangeThicknessRight)
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.FlangeThicknessRight));

            // A blank label and a label missing from the cache are separate rules gated by the
            // same flag, and each gives its own message; with the flag off, neither runs.
            RuleFor(x => x.ConcreteLabel).Must(label => !string.IsNullOrWhiteSpace(label)).When(_ => context.CheckDefinitionsReferences)
                .WithMessage(Strings.StringConcreteMustBeDefined.ToDisplayMessage())
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.ConcreteLabel));

            RuleFor(item => item.ConcreteLabel).MustExistInDictionary(context.DefinitionsCache?.ConcreteDefinitions)
                .When(_ => context.CheckDefinitionsReferences)
                .WithMessage(item => Strings.StringStiffenerDefinitionsConcreteDefinitionWithLabel0NotDefined.AsFormat(item.ConcreteLabel).ToDisplayMessage())
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.ConcreteLabel));

            RuleFor(x => x.ReinforcementLabel).Must(label => !string.IsNullOrWhiteSpace(label)).When(_ => context.CheckDefinitionsReferences)
                .WithMessage(Strings.StringReinforcementMustBeDefined.ToDisplayMessage())
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.ReinforcementLabel));

            RuleFor(item => item.ReinforcementLabel).MustExistInDictionary(context.DefinitionsCache?.ReinforcementDefinitions)
                .When(_ => context.CheckDefinitionsReferences)
                .WithMessage(item => Strings.StringStiffenerDefinitionsReinforcementDefinitionWithLabel0NotDefined.AsFormat(item.ReinforcementLabel).ToDisplayMessage())
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.ReinforcementLabel));

            RuleFor(x => x.DesignCriteriaLabel).Must(label => !string.IsNullOrWhiteSpace(label)).When(_ => context.CheckDefinitionsReferences)
                .WithMessage(Strings.StringDesignCriteriaMustBeDefined.ToDisplayMessage())
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.DesignCriteriaLabel));

            RuleFor(item => item.DesignCriteriaLabel).MustExistInDictionary(context.DefinitionsCache?.StiffenerDesignCriteria)
                .When(_ => context.CheckDefinitionsReferences)
                .WithMessage(item => Strings.StringStiffenerDefinitionsDesignCriteriaDefinitionWithLabel0NotDefined.AsFormat(item.DesignCriteriaLabel).ToDisplayMessage())
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.DesignCriteriaLabel));

            // This rule is not gated by CheckDefinitionsReferences; it runs for every Round
            // section, and the When placed after WithMessage still limits the whole rule.
            RuleFor(x => x.DesignCriteriaLabel).Must(designCriteriaLabel =>
                    ValidateCircularStiffenerDefinition(designCriteriaLabel, stiffenerDesignCriterias))
                .WithMessage(Strings.StringNonCircularReinforcementArrangementCannotBeAssignedToAStiffenerWithCircularSection)
                .When(item => item.SectionType == StiffenerSectionType.Round)
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.DesignCriteriaLabel));

            // The cracking coefficients label is optional: a blank label skips the lookup, and
            // only a non-blank label must exist in the cache.
            RuleFor(item => item.CrackingCoefficientsLabel).MustExistInDictionary(context.DefinitionsCache?.StiffenerCrackingCoefficients)
                .When(item => context.CheckDefinitionsReferences && !string.IsNullOrWhiteSpace(item.CrackingCoefficientsLabel))
                .WithMessage(item => Strings.StringStiffenerDefinitionsCrackingCoefficientDefinitionWithLabel0NotDefined.AsFormat(item.CrackingCoefficientsLabel).ToDisplayMessage())
                .WithItemMetadata(MetadataFactory.CreateItemType5Metadata(ValidationErrorCode.CrackingCoefficientsLabel));
        }
        /// <summary>
        /// Returns whether the named design criteria has a circular reinforcement layout, treating
        /// a missing or empty criteria collection as a pass.
        /// </summary>
        private bool ValidateCircularStiffenerDefinition(string designCriteriaLabel,
                                                         Func<IEnumerable<IStiffenerDesignCriteriaDefinition>> stiffenerDesignCriterias)
        {
            // If the callback yields null or nothing, the result is true. Otherwise the callback
            // runs a second time and the first entry whose label matches by LabelEquals is taken,
            // and its layout must be Circular. For criteria A (non-circular) and B (Circular),
            // label "B" passes and "A" fails. An unknown label "C" also fails, because the null
            // layout never equals Circular.
            return stiffenerDesignCriterias()?.Any() ?? false
                ? stiffenerDesignCriterias().FirstOrDefault(x => x.Label.LabelEquals(designCriteriaLabel))?.Layout ==
                  StiffenerReinforcementLayout.Circular : true;
        }
    }
}
