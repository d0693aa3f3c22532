/*
 * Checks parsed service and ultimate load combinations with FluentValidation rules and builds
 * localized errors that point at the offending definition's position in the input file. The
 * constructor derives coefficient boundaries once, adds one rule for the combined count of both
 * sections, and then applies the same per-definition rules to each section. A small factory at the
 * end builds a tokenizer that recognizes only the GRID keyword.
 */
using System;
using System.Linq;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;
using MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations.Model;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using static MeldaZa.CoreAssets.Localizer.Strings;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using PlateDesign;
using System.Collections.Generic;
using IWallLimits = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.IWallLimits;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations
{
    public sealed class LoadCombinationsValidator : AbstractValidator<Model.LoadCombinations>
    {
        private readonly DesignSettings designDoc;

        /// <summary>
        /// Each service and ultimate line must have a unique label, no more coefficients than the
        /// load case limit, the same number as the first line, and coefficients within the design
        /// boundaries; the two sections together stay within the combinations limit.
        /// </summary>
        public LoadCombinationsValidator(App.WallModelValidation.ValidationContext2 validationContext, IWallLimits wallLimits)
        {
            // The boundaries are stored before any rule runs, so the coefficient check and its
            // range message both read the same settings.
            designDoc = DesignDefaults.CreateBoundaries(validationContext);

            // This rule targets the whole model because the limit applies to the sum of both
            // sections; with a limit of 10, six service lines plus five ultimate lines fail.
            RuleFor(c => c)
                .Must(c => IsTotalCountValid(c, wallLimits))
                .WithMessage(c => StringValidationErrorX.FormatWith(String0LoadCombinationsServiceAndUltimateAlreadyDefined.FormatWith(wallLimits.TotalLoadCombinations)).NormalizeSentence());

            AddDefinitionRules(c => c.ServiceDefinitions, c => c.ServiceDefinitions, wallLimits);
            AddDefinitionRules(c => c.UltimateDefinitions, c => c.UltimateDefinitions, wallLimits);
        }

        /// <summary>
        /// section names the list for FluentValidation's per-item rules, while sectionOf returns
        /// that same list so a definition can be compared with its siblings.
        /// </summary>
        private void AddDefinitionRules(System.Linq.Expressions.Expression<Func<Model.LoadCombinations, IEnumerable<CombinationDefinition>>> section,
            Func<Model.LoadCombinations, List<CombinationDefinition>> sectionOf, IWallLimits wallLimits)
        {
            RuleForEach(section)
                .Must(HasLabel)
                .WithMessage((c, d) => GetMessage(d.FilePosition, StringLabel));
            // Blank labels are skipped here because the previous rule already reports them, so one
            // missing label gives one error.
            RuleForEach(section)
                .Must((c, d) => !HasLabel(d) || IsLabelUnique(d, sectionOf(c)))
                .WithMessage((c, d) => GetMessage(d.FilePosition, StringLabelIsNotUnique));
            RuleForEach(section)
                .Must(d => IsCoefficientCountValid(d, wallLimits))
                .WithMessage((c, d) => GetMessage(d.FilePosition, StringNoOfLoadCaseDefinitionsShouldBeLessOrEqualToX.FormatWith(wallLimits.LoadCases)));
            RuleForEach(section)
                .Must((c, d) => HasConsistentCoefficientCount(d, c))
                .WithMessage((c, d) => GetMessage(d.FilePosition, StringCoefficients));
            RuleForEach(section)
                .Must(d => AreCoefficientsWithinBoundaries(d, designDoc))
                .WithMessage((c, d) => GetValidationMessageWallLength(d.FilePosition));
        }

        private static bool HasLabel(CombinationDefinition definition) => !string.IsNullOrWhiteSpace(definition.Label);

        /// <summary>
        /// Passes when no earlier definition in the same list has the same trimmed label, so only
        /// later copies are reported: for labels "A", "B", " A", only the third fails. The same
        /// label in both sections is not flagged.
        /// </summary>
        private static bool IsLabelUnique(CombinationDefinition definition, IEnumerable<CombinationDefinition> definitions)
        {
            return !definitions
                .TakeWhile(d => d != definition)
                .Select(d => d.Label.Trim())
                .ToHashSet()
                .Contains(definition.Label.Trim());
        }

        private static bool IsCoefficientCountValid(CombinationDefinition definition, IWallLimits limits) => definition.Coefficients.Count <= limits.LoadCases;

        private static bool AreCoefficientsWithinBoundaries(CombinationDefinition definition, DesignSettings settings)
        {
            var boundaries = settings.LoadCombinationsBoundaries.LoadCoffiecient;
            // An empty coefficient list passes, because All is true when there are no elements.
            return definition.Coefficients.All(c => boundaries.IsWithinRange(c));
        }

        private static bool HasConsistentCoefficientCount(CombinationDefinition definition, Model.LoadCombinations combinations)
        {
            // The reference is the first service line, or the first ultimate line when there are
            // no service lines. If that line has 3 coefficients, a line with 2 fails in either
            // section.
            var first = combinations.ServiceDefinitions.Concat(combinations.UltimateDefinitions).FirstOrDefault();
            if (first == null)
            {
                return true;
            }
            return definition.Coefficients.Count == first.Coefficients.Count;
        }

        private static bool IsTotalCountValid(Model.LoadCombinations combinations, IWallLimits limits)
        {
            var serviceCount = combinations.ServiceDefinitions.Count;
            var ultimateCount = combinations.UltimateDefinitions.Count;
            return serviceCount + ultimateCount <= limits.TotalLoadCombinations;
        }

        private static string GetMessage(Position position, string message) => $"{StringValidationErrorXY.FormatWith(position, message)}".NormalizeSentence();

        /// <summary>
        /// The message quotes the same Min and Max that the check uses, so the reported range
        /// matches the one applied.
        /// </summary>
        private string GetValidationMessageWallLength(Position position)
        {
            var value = designDoc.LoadCombinationsBoundaries.LoadCoffiecient;

            var rangeMessage = $"{StringCombinationFactorValueOutOfRange0to1.FormatWith(value.Min, value.Max)}";
            return $"{StringValidationErrorXY.FormatWith(position, rangeMessage)}".NormalizeSentence();
        }
    }
}

namespace GridKeywords
{
    using Parsing;

    internal static class GridKeywordSettingsFactory
    {
        /// <summary>
        /// Each call returns a new tokenizer whose settings list GRID as the only keyword.
        /// </summary>
        public static WallTokenizer CreateGridSettings()
        {
            var args = new TokenizerSettings
            {
                AvailableKeywords = new[] { "GRID" }
            };
            return new WallTokenizer(args);
        }
    }
}
