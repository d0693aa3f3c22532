/*
 * Validates a merging tolerance entered in the current length unit. A value is accepted from zero
 * up to a limit obtained by passing 12 through the length converter between that unit and the
 * model's English-unit dimension setting, rounded to one decimal. The check and the localized
 * error message compute the limit the same way, so the message shows the bound actually used.
 */
using System;
using FluentValidation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model;

namespace MeldaZa.Products.Wall.ImportExport
{
    internal sealed class MergingToleranceValidator : AbstractValidator<double>
    {
        protected double ToleranceValue;

        private readonly WallModel model;

        public MergingToleranceValidator(LengthUnit currentUnit, WallModel model)
        {
            // The upper limit is 12 before conversion; the lower bound is always 0, inclusive.
            ToleranceValue = 12d;
            this.model = model;

            RuleFor(value => value)
                .Must(value => IsWithinTolerance(value, currentUnit))
                .WithMessage(value => GetToleranceMessage(currentUnit));
        }

        protected double MinAllowedValue => 0d;

        protected bool IsWithinTolerance(double value, LengthUnit unit)
        {
            return value >= MinAllowedValue && value <= GetToleranceInUnit(unit);
        }

        protected double GetToleranceInUnit(LengthUnit unit)
        {
            var englishUnit = model.EnglishUnits.DimensionStructure;
            var converter = new LengthConverter();
            var tolerance = converter.Convert(unit, englishUnit, ToleranceValue);
            // The check compares against this rounded value; for example, a converted 0.3048
            // becomes 0.3.
            return Math.Round(tolerance, 1);
        }

        protected string GetToleranceMessage(LengthUnit unit)
        {
            var format = Strings.StringTheValueShallBeGreaterOrEqualToXAndSmallerOrEqualToY;
            var minValue = MinAllowedValue;
            var maxValue = GetToleranceInUnit(unit);
            return format.FormatWith(minValue, maxValue);
        }
    }
}
