/*
 * Each test builds a fresh MinimalProject, makes one change against it and checks the failures
 * that come back, by message and, where it is set, by the ValidatedItemMetadata in CustomState.
 * The first test shows that the unchanged project passes, so any failure comes from the change.
 * Most tests go through Validate. The capacity test calls WallCapacityValidator directly.
 */
using System.Linq;
using App.UnitDisplay;
using App.WallModelValidation;
using FluentValidation.Results;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using ValidationMetadata;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// A storage model is validated before it is solved, as CommandlineExecutor does it
    /// (WallStorageModelValidator over the model's own context).
    /// </summary>
    public class ValidationTests
    {

        private static ValidationResult Validate(WallStorageModel model)
        {
            // The report model is built from the same model after the test has changed it, so the
            // validator's context and the data it checks agree.
            return new WallStorageModelValidator(WallStorageExtensions.ToReportModel(model)).Validate(model);
        }

        private static string Describe(ValidationResult result)
        {
            // Joins every failure message so that a failed assertion shows all of them; the result
            // is empty when there are no failures.
            return string.Join(" | ", result.Errors.Select(e => e.ErrorMessage));
        }

        [Fact]
        public void TheMinimalProjectValidatesClean()
        {
            var result = Validate(MinimalProject.Create());

            // Describe is only the assertion message and is shown only if the project unexpectedly
            // fails.
            Assert.True(result.IsValid, Describe(result));
        }

        [Fact]
        public void AModelWithoutSupportIsRefused()
        {
            var model = MinimalProject.Create();
            // With the linear objects gone, the model has no support or spring left, and that one
            // rule is the only one that fails.
            model.LinearObjects.Clear();

            var result = Validate(model);

            Assert.False(result.IsValid);
            Assert.Equal("Model must contain at least one support or spring", Assert.Single(result.Errors).ErrorMessage);
        }

        /// <summary>
        /// Cross-references are by label: a plate, node or line naming a definition the model does
        /// not hold is refused, and the failure points at the item and the property.
        /// </summary>
        [Fact]
        public void AnObjectNamingAnUndefinedDefinitionIsRefused()
        {
            void Check(System.Action<WallStorageModel> change, string message, ValidationErrorCode property, int itemIndex)
            {
                var model = MinimalProject.Create();
                change(model);

                var result = Validate(model);

                Assert.False(result.IsValid);
                // The predicate form lets other failures exist but requires exactly one with this
                // message.
                ValidationFailure failure = Assert.Single(result.Errors, e => e.ErrorMessage == message);
                var metadata = Assert.IsType<ValidatedItemMetadata>(failure.CustomState);
                Assert.Equal(property, metadata.Property);
                // The expected index is 7 for the node whose Id is 7, and 1 for the first plate
                // and the first linear object, so the index is not the zero-based list position.
                Assert.Equal(itemIndex, metadata.ItemIndex);
            }

            Check(m => m.Plates[0].Assignments.PlateLabel = "Plt-999",
                "Plates plate definition with label Plt-999 not defined", ValidationErrorCode.PlateDefinition, 1);
            Check(m => m.Nodes.Add(new Node(new Point(1.5, 1.2)) { Id = 7, Assignments = { SpringLabel = "Spr-9" } }),
                "Nodes spring definition with label Spr-9 not defined", ValidationErrorCode.SpringNotDefined, 7);
            // A linear object naming an undefined support is reported under Stiffeners in the
            // message.
            Check(m => m.LinearObjects[0].Assignments.SupportLabel = "Pinned",
                "Stiffeners support definition with label Pinned not defined", ValidationErrorCode.SupportNotDefined, 1);
        }

        /// <summary>
        /// The pre-solve message names the field a failure is about, as the solve command shows it.
        /// </summary>
        [Fact]
        public void AFailureIsFormattedWithItsField()
        {
            void Check(System.Action<WallStorageModel> change, string field)
            {
                var model = MinimalProject.Create();
                change(model);

                var result = Validate(model);

                Assert.False(result.IsValid);
                // FormatFailure needs the report model to describe the item. Only the localized
                // field name between the dashes is checked, not the rest of the text.
                string text = ValidationErrorsFormatter.FormatFailure(Assert.Single(result.Errors), WallStorageExtensions.ToReportModel(model));
                Assert.Contains(" - " + field + " - ", text);
            }

            // A linear area load on case Q is expected to fail on its load case field.
            Check(m => m.Plates[0].Assignments.LinearAreaLoadAssignments.Add(new LinearAreaLoadAssignment { LoadCase = "Q", TopY = 1, TopWz = -5, BottomY = 0, BottomWz = -5 }),
                Strings.StringLoadCase);
            Check(m => m.Nodes.Add(new Node(new Point(1.5, 1.2)) { Id = 7, Assignments = { SpringLabel = "Spr-9" } }),
                Strings.StringSpring);
            Check(m => m.LinearObjects[0].Assignments.SupportLabel = "Pinned",
                Strings.StringSupport);
        }

        [Fact]
        public void AConcreteWithAnOutOfRangeStrengthIsRefused()
        {
            var model = MinimalProject.Create();
            // 200 is above the upper bound of 138, so the range rule on strength is the only one
            // that fails.
            model.ConcreteDefinitions.Single(c => c.Label == "C25").CompressiveStrength = 200;

            var result = Validate(model);

            Assert.False(result.IsValid);
            // SI concrete strength lies between 3.5 and 138 MPa, shown with two decimals.
            ValidationFailure failure = Assert.Single(result.Errors);
            Assert.Equal(string.Format(Strings.StringTheValueShallBeGreaterOrEqualToXAndSmallerOrEqualToY, "3.50", "138.00"), failure.ErrorMessage);
            var metadata = Assert.IsType<ValidatedItemMetadata>(failure.CustomState);
            Assert.Equal(ValidationErrorCode.CompressiveStrength, metadata.Property);
        }

        [Fact]
        public void TooManyStiffenerCrackingCoefficientDefinitionsAreRefused()
        {
            var model = MinimalProject.Create();
            // The 256 definitions added here go past the limit of 255 given in the expected
            // message.
            for (int i = 0; i < 256; i++)
                model.StiffenerCrackingCoefficientDefinitions.Add(new StiffenerCrackingCoefficientDefinition("SCC-" + i, 1, 1, 1, 1));

            // WallCapacityValidator checks counts against WallLimits.Instance and needs no
            // report-model context.
            var result = new WallCapacityValidator(WallLimits.Instance).Validate(model);

            Assert.Equal("No. of stiffener cracking coefficient definitions should be less or equal to 255", Assert.Single(result.Errors).ErrorMessage);
        }

        [Fact]
        public void AModelWithoutCombinationsIsRefused()
        {
            var model = MinimalProject.Create();
            // Only the service combinations are cleared, and the rule that requires at least one
            // service and one ultimate combination fails.
            model.ServiceLoadCombinations.Clear();

            var result = Validate(model);

            Assert.False(result.IsValid);
            Assert.Equal(Strings.StringAtLeastOneServiceAndOneUltimateLoadCombinationMustBeDefined, Assert.Single(result.Errors).ErrorMessage);
        }
    }
}
