/*
 * Checks a linear area load assignment with FluentValidation rules declared in the constructor.
 * The load case must be defined, the load components must not be all zero, at least one of the six
 * force components must be nonzero within a small tolerance, and bottom and top Y must differ.
 * Each failure gets metadata from MetadataFactory.CreateItemType16WithCase, built from the owning
 * plate's id and the assignment's load case.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.Services.LinearAreaLoads;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System;
using System.Linq;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Assignments
{
    /// <summary>
    /// Validation rules for the <see cref="ILinearAreaLoadAssignment"/> object.
    /// </summary>
    /// <seealso cref="PanelValidatorBase&lt;ILinearAreaLoadAssignment&gt;" />
    public sealed class LinearAreaLoadAssignmentValidator : PanelValidatorBase<ILinearAreaLoadAssignment>
    {
        /// <summary>
        /// Absolute margin within which a force counts as zero: 0.000004 is treated as zero and
        /// 0.00002 is not.
        /// </summary>
        private const double Tolerance = 0.00001;
        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="LinearAreaLoadAssignmentValidator"/> class.
        /// </summary>
        /// <param name="context">The validation context.</param>
        /// <param name="plate">The plate that holds the assignment.</param>
        public LinearAreaLoadAssignmentValidator(ValidationContext2 context, Plate plate = null)
            : base(context)
        {
            // ApplyConditionTo.AllValidators makes the CheckDefinitionsReferences condition cover
            // the dictionary check before it, so the load case lookup is skipped when the context
            // turns reference checks off.
            RuleFor(item => item.LoadCase)
                .MustExistInDictionary(context.DefinitionsCache?.LoadCases)
                    .When(a => context.CheckDefinitionsReferences, ApplyConditionTo.AllValidators)
                    .WithMessage(a => Strings.StringLinearAreaLoadLoadCase0NotDefined.FormatWith(a.LoadCase).ToSentenseCase())
                    .WithItemMetadata(a => MetadataFactory.CreateItemType16WithCase(ValidationErrorCode.LoadCaseNotDefined, plate?.Assignments.PlateId, a.LoadCase));

            // Validates the whole object, so this failure is not tied to any single property.
            RuleFor(x => x)
                .Must(a => !LinearAreaLoadHelper.HasOnlyZeroComponents(a))
                    .WithMessage(Strings.StringLinearAreaLoadAssignmentCannotContainOnlyEmptyValues.ToSentenseCase())
                    .WithItemMetadata(a => MetadataFactory.CreateItemType16WithCase(ValidationErrorCode.LinearAreaLoadEmptyValues, plate?.Assignments.PlateId, a.LoadCase));

            // Kept apart from the rule above, with its own message but the same
            // LinearAreaLoadEmptyValues error code.
            RuleFor(x => x)
                .Must(HasAnyNonZeroForce)
                    .WithMessage(Strings.StringLinearAreaLoadAssignmentCannotContainEmptyForceValues.ToSentenseCase())
                    .WithItemMetadata(a => MetadataFactory.CreateItemType16WithCase(ValidationErrorCode.LinearAreaLoadEmptyValues, plate?.Assignments.PlateId, a.LoadCase));

            // Uses exact inequality, not Tolerance; this rule and the next test the same pair from
            // each side, so each property reports under its own error code.
            RuleFor(x => x.BottomY)
                .Must((a, b) => a.TopY != b)
                    .WithMessage(Strings.StringBottomYShouldNotBeEqualToTopY.ToSentenseCase())
                    .WithItemMetadata(a => MetadataFactory.CreateItemType16WithCase(ValidationErrorCode.BottomYEqualsTopY, plate?.Assignments.PlateId, a.LoadCase));

            RuleFor(x => x.TopY)
                .Must((a, b) => a.BottomY != b)
                    .WithMessage(Strings.StringTopYShouldNotBeEqualToBottomY.ToSentenseCase())
                    .WithItemMetadata(a => MetadataFactory.CreateItemType16WithCase(ValidationErrorCode.TopYEqualsBottomY, plate?.Assignments.PlateId, a.LoadCase));
        }

        /// <summary>
        /// Returns true as soon as any of the six top and bottom W components lies more than
        /// Tolerance from zero. With TopWz = 0.00002 and the rest 0 it passes; with every component
        /// at 0.000005 it fails.
        /// </summary>
        private static bool HasAnyNonZeroForce(ILinearAreaLoadAssignment item)
        {
            return new[] { item.TopWx, item.TopWy, item.TopWz, item.BottomWx, item.BottomWy, item.BottomWz }.Any(x => !IsCloseTo(x, 0));
        }

        /// <summary>
        /// Determines whether [is close to] [the specified A].
        /// </summary>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
        /// <returns>
        ///   <c>true</c> if [is close to] [the specified A]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsCloseTo(double a, double b)
        {
            // The bound is inclusive, so a difference exactly equal to Tolerance still counts as
            // close.
            return Math.Abs(a - b) <= Tolerance;
        }

        #endregion
    }
}
