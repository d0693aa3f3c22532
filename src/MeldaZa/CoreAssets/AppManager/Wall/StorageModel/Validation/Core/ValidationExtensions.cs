/*
 * Adds FluentValidation rule-builder extensions for the wall model's validators: required and
 * unique labels, dictionary membership, label lookups against cached definitions, and numeric
 * range checks. The extensions also attach item metadata. Range checks all go through
 * ValidateRangeValue, which returns both the validity and the message text. Metadata is stored as
 * CustomState with error severity, which is what ValidationErrorsFormatter reads to build its
 * headers.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FluentValidation;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core
{
    public static class ValidationExtensions
    {
        /// <summary>
        /// The message is attached to the NotEmpty step, the last one in the chain, so the NotNull
        /// step keeps the library's own message.
        /// </summary>
        internal static IRuleBuilderOptions<T, string> RequireValue<T>(this IRuleBuilder<T, string> ruleBuilder)
            where T : IDefinition
        {
            return ruleBuilder.NotNull().NotEmpty().WithMessage(Strings.StringValueCannotBeNullOrEmpty);
        }

        /// <summary>
        /// Fails when the dictionary is null, the value is null or whitespace, or the key is
        /// absent. Matching uses the dictionary's own comparer, and no message is set.
        /// </summary>
        internal static IRuleBuilderOptions<T, string> MustExistInDictionary<T, TItem>(this IRuleBuilder<T, string> ruleBuilder,
            IDictionary<string, TItem> dictionary)
        {
            return ruleBuilder.Must(x => dictionary != null
                                         && !string.IsNullOrWhiteSpace(x) 
                                         && dictionary.ContainsKey(x)
                                         );
        }

        /// <summary>
        /// getExistingLabels is invoked on each evaluation, so the check sees the definitions as
        /// they are at validation time rather than when the rule was built.
        /// </summary>
        internal static IRuleBuilderOptions<T, string> MustHaveUniqueLabel<T>(
            this IRuleBuilder<T, string> ruleBuilder, 
            System.Func<IEnumerable<IDefinition>> getExistingLabels)
            where T : IDefinition
        {
            // The When condition skips the uniqueness check for blank labels. Those are left to
            // RequireValue.
            return ruleBuilder.Must((x, label) => IsValidLoadLabel(x, getExistingLabels.Invoke())).WithMessage(Strings.StringLabelIsNotUnique)
                .When((definition) =>
                {
                    return !string.IsNullOrWhiteSpace(definition.Label);
                });
        }


        /// <summary>
        /// ValidateRangeValue runs twice per failing value, once to decide validity and once to
        /// build the message. The result for a given range and value is expected to be the same
        /// both times.
        /// </summary>
        public static IRuleBuilderOptions<T, double> MustBeInRange<T>(this IRuleBuilder<T, double> ruleBuilder, ValueRange interval)
        {
            return ruleBuilder.Must((x,d) => ValidateRangeValue(interval, d).IsValid).WithMessage((x,d) => ValidateRangeValue(interval, d)?.ErrorMessage);
        }

        /// <summary>
        /// Unlike ValidateRangeValue, this does not remap the exponential scale, call
        /// GetValidatedValues, set ForceFormatter or the multiplier, or adjust the formatter's
        /// precision.
        /// </summary>
        public static bool IsWithinRange(this ValueRange rGInterval, double value)
        {
            var localInterval = new UnitFormatting.RangeValidator(rGInterval.Min, rGInterval.Max, rGInterval.IncludeMin, rGInterval.IncludeMax);
            return localInterval.FormatValue(rGInterval.Formatter, value, string.Empty).IsValid;
        }

        /// <summary>
        /// The int and float overloads widen the value to double and share the same check.
        /// </summary>
        public static IRuleBuilderOptions<T, int> MustBeInRange<T>(this IRuleBuilder<T, int> ruleBuilder,
            ValueRange interval)
        {
            return ruleBuilder.Must((x, iValue) => ValidateRangeValue(interval, iValue).IsValid)
                .WithMessage((x, iValue) => ValidateRangeValue(interval, iValue)?.ErrorMessage);
        }

        public static IRuleBuilderOptions<T, float> MustBeInRange<T>(this IRuleBuilder<T, float> ruleBuilder,
            ValueRange interval)
        {
            return ruleBuilder.Must((x, iValue) => ValidateRangeValue(interval, iValue).IsValid)
                .WithMessage((x, iValue) => ValidateRangeValue(interval, iValue)?.ErrorMessage);
        }

        /// <summary>
        /// The range is chosen per item and value by the delegate, which is invoked again when the
        /// message is built.
        /// </summary>
        public static IRuleBuilderOptions<T, float> MustBeInRange<T>(this IRuleBuilder<T, float> ruleBuilder,
            System.Func<T, float, ValueRange> @delegate)
        {
            return ruleBuilder.Must((x, iValue)
                    => ValidateRangeValue(@delegate.Invoke(x, iValue), iValue).IsValid)
                .WithMessage((x, iValue)
                    => ValidateRangeValue(@delegate.Invoke(x, iValue), iValue).ErrorMessage);
        }

        /// <summary>
        /// The same metadata instance is attached to every failure of the rule, and severity is
        /// forced to Error.
        /// </summary>
        public static IRuleBuilderOptions<T0, T1> WithItemMetadata<T0, T1>(this IRuleBuilderOptions<T0, T1> ruleBuilderOptions, ValidatedItemMetadata metadata)
        {
            return ruleBuilderOptions.WithState(x => metadata).WithSeverity(Severity.Error);
        }

        /// <summary>
        /// The metadata is built from the validated item, for example to record its own index.
        /// </summary>
        public static IRuleBuilderOptions<T0, T1> WithItemMetadata<T0, T1>(this IRuleBuilderOptions<T0, T1> ruleBuilderOptions, System.Func<T0, ValidatedItemMetadata> metadata)
        {
            return ruleBuilderOptions.WithState(x => metadata.Invoke(x)).WithSeverity(Severity.Error);
        }

        /// <summary>
        /// Makes a label rule fail when the label names no definition the context carries: the
        /// support, spring or stiffener definitions, as the rule's property (SupportLabel,
        /// SpringLabel, StiffenerLabel) says. ownerValidatorFactory builds the validator of the
        /// owner's loads; the label check does not use it.
        /// </summary>
        public static IRuleBuilderOptions<T, string> Configure<T>(this IRuleBuilderInitial<T, string> ruleBuilder,
            App.WallModelValidation.ValidationContext2 context, System.Func<T, IValidator> ownerValidatorFactory)
        {
            // Configure runs the lambda on the rule right away, so propertyName holds the rule's
            // name before the lookup is chosen. A rule with no property name ends up with an empty
            // string, and GetLabelLookup then throws while the rule is being built.
            string propertyName = string.Empty;
            ruleBuilder.Configure(rule => propertyName = rule.PropertyName ?? string.Empty);
            System.Func<DefinitionsCacheCore, string, bool> isDefined = GetLabelLookup(propertyName);
            // Without definitions nothing is checked.
            return ruleBuilder.Must(label => context.DefinitionsCache == null || (label != null && isDefined(context.DefinitionsCache, label)));
        }

        /// <summary>
        /// Sets the failure message and the item metadata, both built from the validated item.
        /// </summary>
        public static IRuleBuilderOptions<T, TProperty> CreateError<T, TProperty>(this IRuleBuilderOptions<T, TProperty> ruleBuilderOptions,
            System.Func<T, string> messageFactory, System.Func<T, ValidatedItemMetadata> metadataFactory)
        {
            return ruleBuilderOptions.WithMessage(messageFactory).WithItemMetadata(metadataFactory);
        }

        /// <summary>
        /// The definitions a label property refers to, found from the property's name.
        /// </summary>
        static System.Func<DefinitionsCacheCore, string, bool> GetLabelLookup(string propertyName)
        {
            // The match is on an ordinal, case-sensitive suffix of the property name, so a
            // property such as "LeftSupportLabel" is checked against Supports.
            if (propertyName.EndsWith("SupportLabel", System.StringComparison.Ordinal))
                return (definitions, label) => definitions.Supports.ContainsKey(label);
            if (propertyName.EndsWith("SpringLabel", System.StringComparison.Ordinal))
                return (definitions, label) => definitions.Springs.ContainsKey(label);
            if (propertyName.EndsWith("StiffenerLabel", System.StringComparison.Ordinal))
                return (definitions, label) => definitions.Stiffeners.ContainsKey(label);
            throw new System.ArgumentException("No definitions are known for the label property '" + propertyName + "'.", nameof(propertyName));
        }

        /// <summary>
        /// Remaps the value, builds a range validator from the interval, and formats the value
        /// through it. When the minimum lies strictly between 0 and 1, it may first replace the
        /// formatter with one whose precision fits the minimum.
        /// </summary>
        public static UnitFormatting.RangeCheckResult ValidateRangeValue(this ValueRange interval, double doubleValue)
        {
            // The remapped value is the one checked against Min and Max.
            doubleValue = interval.RemapExponentialScale(doubleValue);

            interval.GetValidatedValues();
            UnitFormatting.RangeValidator rGInterval = new UnitFormatting.RangeValidator(interval.Min,
                interval.Max, interval.IncludeMin, interval.IncludeMax);

            rGInterval.ForceFormatter = true;
            rGInterval.DisplayValueMultiplier = interval.DisplayValueMultiplier;

            IUnitValueFormatter formatter = interval.Formatter;
            // This adjustment applies only when the minimum is a fraction and the formatter is
            // floating-point.
            if (interval.Min > 0 && interval.Min < 1 && formatter is FloatingPointUnitValueFormatter)
            {
                string displayValue = interval.Formatter.CreateDisplayValue(interval.Min.Value);
                if (double.TryParse(displayValue, NumberStyles.Any, CultureInfo.CurrentCulture, out double valueToCompare))
                {
                    // The branch runs only when the displayed minimum, parsed back in the current
                    // culture, differs from the real minimum.
                    if (valueToCompare != interval.Min.Value)
                    {
                        // index > 0 requires the separator to appear after at least one character,
                        // so text that starts with the separator is left as it is.
                        int index = displayValue.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, System.StringComparison.OrdinalIgnoreCase);
                        if (index > 0)
                        {
                            displayValue = displayValue.Substring(index + 1);
                            // The new precision is the count of fractional digits minus the
                            // trailing zeros. For displayed "0.010" the fraction is "010": three
                            // digits with one trailing zero, giving precision 2.
                            formatter = new FloatingPointUnitValueFormatter(displayValue.Length - displayValue.Reverse().TakeWhile(x => x == '0').Count());
                        }
                    }
                }
            }
                
           return rGInterval.FormatValue(formatter, doubleValue, string.Empty);
        }

        static bool IsValidLoadLabel(IDefinition load, IEnumerable<IDefinition> loadLabels)
        {
            // With no existing definitions the label is accepted. Otherwise, entries with the same
            // Guid, ordinal comparison, are skipped, which includes the item itself. Labels are
            // then compared ignoring case, so "Wall" and "wall" count as duplicates.
            if (loadLabels == null)
                return true;
            // First check if Guid and Label are unique
            return loadLabels.Where(x => !string.Equals(load.Guid, x.Guid)).All(x => !string.Equals(load.Label, x.Label, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
