using System.Collections.Generic;
using System.Linq;
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Grid.Model;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Grid
{
    /// <summary>
    /// Validates a parsed grid: in each direction labels and locations must be unique, labels at
    /// most MaximumGridLineLabelLength characters, and the line count within the configured limit.
    /// Horizontal and vertical lines are checked independently, so the same label or location may
    /// appear once in each direction.
    /// </summary>
    public sealed class GridValidator : AbstractValidator<Model.Grid>
    {
        /// <summary>
        /// Read on every access rather than cached, so the rules and the error text always use the
        /// current value of WallLimits.
        /// </summary>
        private static int MaximumGridLinesInSingleDirection =>
            WallLimits.Instance.GridLinesPerDirection;

        /// <summary>
        /// A label of exactly 20 characters passes; 21 fails. Null or empty labels always pass the
        /// length rule.
        /// </summary>
        private const int MaximumGridLineLabelLength = 20;

        #region Grid line comparison rules

        /// <summary>
        ///     Determines whether [grid line label should be unique] <see cref="GridLine"/>
        /// </summary>
        /// <param name="gridLine">The value.</param>
        /// <param name="others">The grid lines of the same direction.</param>
        private static bool GridLineLabelShouldBeUnique(
            GridLine gridLine,
            IEnumerable<GridLine> others) =>
                string.IsNullOrWhiteSpace(gridLine.Label) ||
                !others
                    .TakeWhile(o => o != gridLine)
                    .Select(o => o.Label.Trim())
                    .ToHashSet()
                    .Contains(gridLine.Label.Trim());

        /// <summary>
        ///     Determines whether [grid line location should be unique] <see cref="GridLine"/>
        /// </summary>
        /// <param name="gridLine">The value.</param>
        /// <param name="others">The grid lines of the same direction.</param>
        private static bool GridLineLocationShouldBeUnique(
            GridLine gridLine,
            IEnumerable<GridLine> others) =>
                !others
                    .TakeWhile(o => o != gridLine)
                    .ToList()
                    .Any(o => System.Math.Abs(o.Location - gridLine.Location) < 0.001);

        /// <summary>
        ///     The error message to be used if grid line label is not unique.
        /// </summary>
        /// <param name="gridLine">The model instance being validated.</param>        
        private static string GridLineLabelNotUniqueMessage(GridLine gridLine) =>
            Strings.StringValidationErrorXY.FormatBy(
                gridLine.FilePosition,
                Strings.StringGridWithThisLabelAlreadyExists)
                .NormalizeText();

        /// <summary>
        ///     The error message to be used if grid line location is not unique.
        /// </summary>
        /// <param name="gridLine">The model instance being validated.</param>        
        private static string GridLineLocationNotUniqueMessage(GridLine gridLine) =>
            Strings.StringValidationErrorXY.FormatBy(
                gridLine.FilePosition,
                Strings.StringAnotherGridLineAlreadyExistsAtTheSpecifiedLocation)
                .NormalizeText();

        #endregion

        /// <summary>
        ///     The error message to be used if the number of grid lines exceeds the max allowed number of lines in one direction.
        /// </summary>
        private static string NumberOfGridLinesInOneDirectionExceedsMaximumLimitMessage()
        {
            // The limit is formatted into the inner text first and the result is then wrapped in
            // the generic error format, which carries no file position because the count error
            // belongs to the whole list.
            var text = Strings.StringCannotImportMoreThanXGridLinesInSingleDirection
                    .FormatBy(MaximumGridLinesInSingleDirection)
                    .NormalizeText();

            return Strings.StringValidationErrorX.FormatBy(text);
        }

        /// <summary>
        ///     Determines whether [is text length valid] [the specified text].
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="maximumLength">The maximum length.</param>
        /// <returns>
        ///   <c>true</c> if [is text length valid] [the specified text]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsTextLengthValid(string text, int maximumLength) =>
            string.IsNullOrEmpty(text) ? true : text.Length <= maximumLength;

        /// <summary>
        ///     The error message to be used if the length of the label exceeds the max allowed length.
        /// </summary>
        private static string GridLineLabelLengthExceedsMaximumLimitMessage(GridLine gridLine, int maximumLength) =>
            Strings.StringValidationErrorXY.FormatBy(
                gridLine.FilePosition,
                Strings.StringLabelShallNotBeLongerThan0Characters.FormatBy(maximumLength).NormalizeText());

        /// <summary>
        /// Rules run over the lines in array order, and each uniqueness rule compares a line only
        /// with the lines before it, so the first occurrence passes and every later duplicate is
        /// reported at its own file position. For example, labels "A", "B", " A" give an error only
        /// on the third line, because labels are trimmed before comparison.
        /// </summary>
        public GridValidator()
        {
            // Blank or whitespace-only labels are skipped by the uniqueness rule, so several
            // unlabelled lines in one direction are accepted.
            RuleForEach(grid => grid.HorizontalLines)
                .Must((grid, gridLine) => GridLineLabelShouldBeUnique(gridLine, grid.HorizontalLines))
                .WithMessage((grid, gridLine) => GridLineLabelNotUniqueMessage(gridLine));

            // Locations count as equal when they differ by less than 0.001, so 5.0 and 5.0009
            // collide while 5.0 and 5.001 do not.
            RuleForEach(grid => grid.HorizontalLines)
                .Must((grid, gridLine) => GridLineLocationShouldBeUnique(gridLine, grid.HorizontalLines))
                .WithMessage((grid, gridLine) => GridLineLocationNotUniqueMessage(gridLine));

            RuleForEach(grid => grid.HorizontalLines)
                .Must(gl => IsTextLengthValid(gl.Label, MaximumGridLineLabelLength))
                .WithMessage((grid, gl) => GridLineLabelLengthExceedsMaximumLimitMessage(gl, MaximumGridLineLabelLength));

            // This whole-list rule dereferences the array, so both arrays must be non-null when
            // validation runs; the parser always sets them.
            RuleFor(grid => grid.HorizontalLines)
                .Must(lines => lines.Length <= MaximumGridLinesInSingleDirection)
                .WithMessage(grid => NumberOfGridLinesInOneDirectionExceedsMaximumLimitMessage());

            RuleForEach(grid => grid.VerticalLines)
                .Must((grid, gridLine) => GridLineLabelShouldBeUnique(gridLine, grid.VerticalLines))
                .WithMessage((grid, gridLine) => GridLineLabelNotUniqueMessage(gridLine));

            RuleForEach(grid => grid.VerticalLines)
                .Must((grid, gridLine) => GridLineLocationShouldBeUnique(gridLine, grid.VerticalLines))
                .WithMessage((grid, gridLine) => GridLineLocationNotUniqueMessage(gridLine));

            RuleForEach(grid => grid.VerticalLines)
                .Must(gl => IsTextLengthValid(gl.Label, MaximumGridLineLabelLength))
                .WithMessage((grid, gl) => GridLineLabelLengthExceedsMaximumLimitMessage(gl, MaximumGridLineLabelLength));

            RuleFor(grid => grid.VerticalLines)
                .Must(lines => lines.Length <= MaximumGridLinesInSingleDirection)
                .WithMessage(grid => NumberOfGridLinesInOneDirectionExceedsMaximumLimitMessage());
        }
    }
}
