using System.Linq;
using App.UnitDisplay;
using App.WallModel2;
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
    /// Jobs A1 step 4 and F1 step 1: a storage model is validated before it is solved, as
    /// CommandlineExecutor does it (WallStorageModelValidator over the model's own context).
    /// </summary>
    public class ValidationTests
    {
        /// <summary>
        /// The minimal project of ENGINE.md (e): the default ACI 14 SI model, one 3 x 2.4 m plate
        /// carrying 5 kN/m² out of plane, fixed along its base.
        /// </summary>
        private static WallStorageModel CreateMinimalModel()
        {
            var model = WallModelFactory.CreateDefaultModel(DesignCode.ACI14, UnitSystem.SIMetric);

            var plate = new Plate(new[]
            {
                new PolygonGeometry(new[] { new Point(0, 0), new Point(3, 0), new Point(3, 2.4), new Point(0, 2.4) }, false)
            });
            plate.PolygonType = PolygonType.Rectangle;
            plate.RectStartPoint = new Point(0, 0);
            plate.RectWidth = 3.0;
            plate.RectHeight = 2.4;
            plate.Assignments.PlateType = ShapeType.Solid;
            plate.Assignments.PlateId = 1;
            plate.Assignments.PlateLabel = "Plt-200";
            plate.Assignments.UniformAreaLoadAssignments.Add(new UniformAreaLoadAssignment { LoadCase = "A", Wx = 0, Wy = 0, Wz = -5 });
            model.Plates.Add(plate);

            var support = new LinearObject(new Point(0, 0), new Point(3, 0));
            support.Assignments.SupportLabel = "Fixed";
            support.Assignments.Id = 1;
            model.LinearObjects.Add(support);

            model.SolverOptions.IncludeSecondOrderEffects = false;
            model.SolverOptions.CheckConcreteShearStrength = CheckConcreteShearStrength.Disabled;
            return model;
        }

        private static ValidationResult Validate(WallStorageModel model)
        {
            return new WallStorageModelValidator(WallStorageExtensions.ToReportModel(model)).Validate(model);
        }

        private static string Describe(ValidationResult result)
        {
            return string.Join(" | ", result.Errors.Select(e => e.ErrorMessage));
        }

        [Fact]
        public void TheMinimalProjectValidatesClean()
        {
            var result = Validate(CreateMinimalModel());

            Assert.True(result.IsValid, Describe(result));
        }

        [Fact]
        public void AModelWithoutSupportIsRefused()
        {
            var model = CreateMinimalModel();
            model.LinearObjects.Clear();

            var result = Validate(model);

            Assert.False(result.IsValid);
            Assert.Equal("Model must contain at least one support or spring", Assert.Single(result.Errors).ErrorMessage);
        }

        [Fact]
        public void APlateNamingAnUndefinedDefinitionIsRefused()
        {
            var model = CreateMinimalModel();
            model.Plates[0].Assignments.PlateLabel = "Plt-999";

            var result = Validate(model);

            Assert.False(result.IsValid);
            ValidationFailure failure = Assert.Single(result.Errors, e => e.ErrorMessage == "Plates plate definition with label Plt-999 not defined");
            var metadata = Assert.IsType<ValidatedItemMetadata>(failure.CustomState);
            Assert.Equal(ValidationErrorCode.PlateDefinition, metadata.Property);
            Assert.Equal(1, metadata.ItemIndex);
        }

        [Fact]
        public void AConcreteWithAnOutOfRangeStrengthIsRefused()
        {
            var model = CreateMinimalModel();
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
        public void ANodeNamingAnUndefinedSpringIsRefused()
        {
            var model = CreateMinimalModel();
            var node = new Node(new Point(1.5, 1.2)) { Id = 7 };
            node.Assignments.SpringLabel = "Spr-9";
            model.Nodes.Add(node);

            var result = Validate(model);

            Assert.False(result.IsValid);
            ValidationFailure failure = Assert.Single(result.Errors);
            Assert.Equal("Nodes spring definition with label Spr-9 not defined", failure.ErrorMessage);
            var metadata = Assert.IsType<ValidatedItemMetadata>(failure.CustomState);
            Assert.Equal(ValidationErrorCode.SpringNotDefined, metadata.Property);
            Assert.Equal(7, metadata.ItemIndex);
        }

        [Fact]
        public void ALinearObjectNamingAnUndefinedSupportIsRefused()
        {
            var model = CreateMinimalModel();
            model.LinearObjects[0].Assignments.SupportLabel = "Pinned";

            var result = Validate(model);

            Assert.False(result.IsValid);
            ValidationFailure failure = Assert.Single(result.Errors);
            Assert.Equal("Stiffeners support definition with label Pinned not defined", failure.ErrorMessage);
            var metadata = Assert.IsType<ValidatedItemMetadata>(failure.CustomState);
            Assert.Equal(ValidationErrorCode.SupportNotDefined, metadata.Property);
        }

        [Fact]
        public void AModelWithoutCombinationsIsRefused()
        {
            var model = CreateMinimalModel();
            model.ServiceLoadCombinations.Clear();

            var result = Validate(model);

            Assert.False(result.IsValid);
            Assert.Equal(Strings.StringAtLeastOneServiceAndOneUltimateLoadCombinationMustBeDefined, Assert.Single(result.Errors).ErrorMessage);
        }
    }
}
