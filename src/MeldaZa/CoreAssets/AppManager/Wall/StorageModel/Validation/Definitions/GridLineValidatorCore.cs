/*
 * Validates one grid line with FluentValidation rules, judging it against the full grid-line list
 * given to the constructor. Lines are grouped by IsHorizontal and told apart by Guid. The first
 * line of a direction in list order must have spacing within FirstSpacing, and each other line
 * must have spacing within NonFirstSpacing. Location must be in range and must not coincide with
 * another line of the same direction, within a tolerance taken from the unit precision in Context.
 * A non-blank label must be unique per direction, and every label must stay within the maximum
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class GridLineValidatorCore : PanelValidatorBase<IGridLine>
    {
        /// <summary>
        /// Stored as a reference, so the rules see the list's contents at validation time rather
        /// than at construction.
        /// </summary>
        private readonly IList<IGridLine> totalGridLines;

        public GridLineValidatorCore(ValidationContext2 context, IList<IGridLine> totalGridLines)
            : base(context)
        {
            this.totalGridLines = totalGridLines;
            // AllValidators makes the condition gate the whole chain; because IsNotFirstGridline
            // negates IsFirstGridline, exactly one of the two spacing rules applies to any line.
            RuleFor(item => item.Spacing).MustBeInRange(Boundaries.Grid.NonFirstSpacing)
                                                  .When(IsNotFirstGridline, ApplyConditionTo.AllValidators)
                                                  .WithMessage(IntervalMessageForOtherGridlines);
            RuleFor(item => item.Spacing).MustBeInRange(Boundaries.Grid.FirstSpacing)
                                                  .When(IsFirstGridline, ApplyConditionTo.AllValidators)
                                                  .WithMessage(IntervalMessageForFirstGridline);
            RuleFor(item => item.Location).MustBeInRange(Boundaries.Grid.Location);
            RuleFor(item => item.Location).Must((item, value) => HasNoOtherGridLinesAtSameLocation(item))
                                                  .WithMessage(Strings.StringOtherGridlineAlreadyExistsAtTheSpecifiedLocation);
            // Blank labels skip the uniqueness check, so several lines may share a blank label.
            RuleFor(x => x.Label)
                                                  .Must((item, value) => HasNoOtherGridLinesWithSameLabel(item))
                                                  .When(item => !GridHelperCore.IsBlankLabel(item), ApplyConditionTo.AllValidators)
                                                  .WithMessage(Strings.StringGridWithThisLabelAlreadyExists);
            RuleFor(x => x.Label)
                                                  .Must(a => IsLabelWithinLength(a, Boundaries.Grid.MaxLabelLength))
                                                  .WithMessage(MaxLengthMessage(Boundaries.Grid.MaxLabelLength));
        }

        public double MinSpacing
        {
            // Both bounds come from FirstSpacing; a missing bound reads as 0, so if both are null
            // IsSpacingInRange accepts only 0.
            get { return Boundaries.Grid.FirstSpacing.Min ?? 0; }
        }

        public double MaxSpacing
        {
            get { return Boundaries.Grid.FirstSpacing.Max ?? 0; }
        }

        public bool IsSpacingInRange(double value)
        {
            return value >= MinSpacing && value <= MaxSpacing;
        }
        
        protected bool IsLabelWithinLength(string label, int length)
        {
            // Null or empty labels pass the length check.
            if (string.IsNullOrEmpty(label))
            {
                return true;
            }
            return label.Length <= length;
        }

        protected string MaxLengthMessage(int length)
        {
            return Strings.StringTheValueShallNotBeLongerThan0Characters.FormatString(length);
        }
        
        private bool HasNoOtherGridLinesAtSameLocation(IGridLine gridLine)
        {
            bool HasEqualLocation(IGridLine item)
            {
                // With DimensionStructurePrecision 3 the tolerance is 10^-3 = 0.001; a zero or
                // negative precision falls back to 0.01.
                double locationPrecision = Context.Units.DimensionStructurePrecision > 0 ? Math.Pow(10, -Context.Units.DimensionStructurePrecision) : 0.01;
                // The line itself is skipped by Guid; at precision 3, a vertical line at 5.0004
                // clashes with another vertical line at 5.0, since 0.0004 ≤ 0.001, but not with a
                // horizontal line at 5.0.
                return !string.Equals(gridLine.Guid, item.Guid) && (item.IsHorizontal == gridLine.IsHorizontal) && Math.Abs(item.Location - gridLine.Location) <= locationPrecision;
            }

            return !totalGridLines.Where(HasEqualLocation)
                                  .Any();
        }

        private bool HasNoOtherGridLinesWithSameLabel(IGridLine gridLine)
        {
            bool HasEqualLabel(IGridLine item)
            {
                // object.Equals compares strings ordinally, so labels that differ only in case do
                // not clash.
                return item.IsHorizontal == gridLine.IsHorizontal
                       && object.Equals(item.Label, gridLine.Label);
            }

            // The line itself and any line with a blank or whitespace label are dropped before
            // labels are compared.
            return !totalGridLines.Where(item => !GridHelperCore.IsBlankLabel(item) && !string.Equals(gridLine.Guid, item.Guid))
                                  .Where(item => !string.IsNullOrWhiteSpace(item.Label))
                                  .Where(HasEqualLabel)
                                  .Any();
        }

        private bool IsFirstGridline(IGridLine gridLine)
        {
            // Takes the first line in list order that has the same IsHorizontal value. If the list
            // has none in that direction, the null Guid matches only a line whose own Guid is
            // null.
            return string.Equals(totalGridLines.FirstOrDefault(item => item.IsHorizontal == gridLine.IsHorizontal)?.Guid, gridLine.Guid);
        }

        private bool IsNotFirstGridline(IGridLine gridLine)
        {
            return !IsFirstGridline(gridLine);
        }
        private string IntervalMessageForOtherGridlines(IGridLine item)
        {
            // The lower bound is printed as a plain 0, and the upper bound is MaxSpacing, which
            // reads FirstSpacing.Max, shown with the NonFirstSpacing formatter.
            return Strings.StringValueShallBeBetweenAAndB.FormatString(0, Boundaries.Grid.NonFirstSpacing.Formatter.CreateDisplayValue(MaxSpacing));
        }

        private string IntervalMessageForFirstGridline(IGridLine item)
        {
            return Strings.StringValueShallBeBetweenAAndB.FormatString(Boundaries.Grid.FirstSpacing.Formatter.CreateDisplayValue(MinSpacing),Boundaries.Grid.FirstSpacing.Formatter.CreateDisplayValue(MaxSpacing));
        }
    }
}
