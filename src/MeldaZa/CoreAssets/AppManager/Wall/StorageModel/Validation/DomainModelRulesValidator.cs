/*
 * Checks a stored wall model before use. The constructor registers rules over the whole model,
 * each paired with a translated message: the model must have elements and supports, the plate and
 * stiffener definitions in use must carry labels, load combinations and loads must exist, and
 * nodes with properties must be attached. It then includes capacity rules built from the given
 * limits. The label predicates share two helpers that keep only the definitions actually
 * referenced. The node-attachment rule rebuilds plate geometry on each run and passes at once when
 * SkipRulesNotRelatedToImporting is set.
 */
using App.WallModelValidation;
using FluentValidation;
using GeometryCalculations;
using NetTopologySuite.Geometries;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation
{
    public sealed class DomainModelRulesValidator : PanelValidatorBase<WallStorageModel>
    {
        /// <summary>
        /// The context is captured by the When lambdas, so ValidateLoadsRequirements is read each
        /// time validation runs, not once here.
        /// </summary>
        public DomainModelRulesValidator(ValidationContext2 context, IWallLimits limits) : base(context)
        {
            // A model with no plates still passes if at least one linear object has a non-blank
            // stiffener label; linear objects without one are not counted as elements.
            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(model => model.Plates.Any() || model.LinearObjects.Any(_ => !string.IsNullOrWhiteSpace(_.Assignments.StiffenerLabel))),
                Strings.StringModelMustContainAtLeastOneElement.TranslateLocalizationString());

            // Nodes count with either a support or a spring label, but linear objects count only
            // through a support label.
            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(model => model.Nodes.Any(_ => !string.IsNullOrWhiteSpace(_.Assignments.SupportLabel) || !string.IsNullOrWhiteSpace(_.Assignments.SpringLabel)) ||
                                   model.LinearObjects.Any(_=>!string.IsNullOrWhiteSpace(_.Assignments.SupportLabel))),
                "Model must contain at least one support or spring".TranslateLocalizationString());

            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(WallModelHasConcreteLabelsAssignedForPlates),
                Strings.StringConcreteMustBeAsignedToAllPlateElements.TranslateLocalizationString());

            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(WallModelHasConcreteLabelsAssignedForStiffeners),
                Strings.StringConcreteMustBeAssignedToAllStiffenerElements.TranslateLocalizationString());

            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(WallModelHasReinforcementLabelsAssignedForPlates),
                Strings.StringReinforcementMustBeAssignedToAllPlateElements.TranslateLocalizationString());

            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(WallModelHasReinforcementLabelsAssignedForStiffeners),
                Strings.StringReinforcementMustBeAssignedToAllStiffenerElements.TranslateLocalizationString());

            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(WallModelHasDesignCriteriaLabelsAssignedForPlates),
                Strings.StringDesignCriteriaMustBeAssignedToAllPlateElements.TranslateLocalizationString());

            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(WallModelHasDesignCriteriaLabelsAssignedForStiffeners),
                Strings.StringDesignCriteriaMustBeAssignedToAllStiffenerElements.TranslateLocalizationString());

            // Both lists must be non-empty, so three service combinations with zero ultimate ones
            // fail; ApplyConditionTo.AllValidators skips the whole rule when load requirements are
            // not requested.
            DefaultValidatorOptions.WithMessage(
                RuleFor(storageModel => storageModel)
                    .Must(
                        model =>
                            model.ServiceLoadCombinations.Any() && model.UltimateLoadCombinations.Any())
                    .When(_ => context.ValidateLoadsRequirements, ApplyConditionTo.AllValidators),
                Strings.StringAtLeastOneServiceAndOneUltimateLoadCombinationMustBeDefined.TranslateLocalizationString());

            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(WallModelStructuralProblemIsDefined)
                    .When(_ => context.ValidateLoadsRequirements, ApplyConditionTo.AllValidators),
                Strings.StringModelMustHaveSelfWeightAssignedOrAtLeastOneAppliedLoad.TranslateLocalizationString());

            DefaultValidatorOptions.WithMessage(
                RuleFor(model => model)
                    .Must(WallModelNodesWithAssignedPropertiesAreAttached),
                Strings.StringNodeSWithAssignedPropertiesMustBeAttachedToAnElement.TranslateLocalizationString());

            // Include merges the capacity validator's rules into this one, so their failures come
            // back in the same result.
            Include(new WallCapacityValidator(limits));
        }

        /// <summary>
        /// Set before validating; only the node-attachment rule reads it.
        /// </summary>
        public bool SkipRulesNotRelatedToImporting { get; set; }

        private bool WallModelNodesWithAssignedPropertiesAreAttached(WallStorageModel model)
        {
            if (SkipRulesNotRelatedToImporting)
            {
                return true;
            }
            // Plate shapes are rebuilt from storage data, with circles split into the solver's
            // segment count, so the result follows SolverOptions; this is done once per run, not
            // per node.
            var plateGeometries = AnalyticalModelGenerator.CreateShapeGeometries(AnalyticalModelGenerator.ToShapeData(model.Plates), model.SolverOptions.NumberOfSegmentsInCircle);
            // Only linear objects that carry a stiffener label can hold a node here; those with
            // just a support label are ignored.
            var assignedLinearObjects = model.LinearObjects.Where(_ => !string.IsNullOrWhiteSpace(_.Assignments.StiffenerLabel)).ToList();

            foreach (var node in model.Nodes)
            {
                if (node.HasAssignedProperties())
                {
                    var point = new Point(node.Location.X, node.Location.Y);
                    // A node also counts as on a plate when it lies within DefaultSearchDistance
                    // of the effective geometry, so points slightly off an edge are accepted.
                    var isOnAnyPlate = plateGeometries.Any(plateGeometry =>
                        plateGeometry.EffectiveGeometry.Contains(point) ||
                        plateGeometry.EffectiveGeometry.IsWithinDistance(point,
                            AnalyticalModelGenerator.DefaultSearchDistance));

                    // Each stiffener is tested with its start point, its end point and the node's
                    // location.
                    var isOnAnyLinearObject =
                        assignedLinearObjects.Any(linearObject => SegmentGeometry.IsCollinear(linearObject.StartPoint,
                            linearObject.EndPoint, node.Location, true));
                    // The first unattached node with properties fails the whole rule. Nodes
                    // without assigned properties are never checked, so a model with none passes.
                    if (!isOnAnyPlate && !isOnAnyLinearObject)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Passes when any one source of loading exists: self-weight in any load case definition,
        /// area loads on a plate, line loads on a linear object, or point loads on a node. The
        /// non-short-circuit | evaluates all four queries.
        /// </summary>
        private bool WallModelStructuralProblemIsDefined(WallStorageModel model)
        {
            var wallHasAssignedSelfWeight = model.LoadCaseDefinitions.Any(_ => _.IsSelfWeightIncluded);
            var plateLoadIsAssigned = model.Plates.Any(_ => _.Assignments.LinearAreaLoadAssignments.Any() || _.Assignments.UniformAreaLoadAssignments.Any());
            var stiffeningLoadIsAssigned = model.LinearObjects.Any(_ => _.Assignments.UniformLineLoads.Any());
            var nodalLoadIsAssigned = model.Nodes.Any(_ => _.Assignments.PointLoads.Any());
            return wallHasAssignedSelfWeight | plateLoadIsAssigned | stiffeningLoadIsAssigned | nodalLoadIsAssigned;
        }

        private bool WallModelHasReinforcementLabelsAssignedForStiffeners(WallStorageModel model)
        {
            return GetStiffenerDefinitionsUsedByAssignedStiffeners(model).All(stiffener =>
                !string.IsNullOrWhiteSpace(stiffener.ReinforcementLabel));
        }

        private bool WallModelHasDesignCriteriaLabelsAssignedForPlates(WallStorageModel model)
        {
            return GetPlateDefinitionsUsedByAssignedPlates(model).All(plate =>
                !string.IsNullOrWhiteSpace(plate.DesignCriteriaLabel));
        }

        private bool WallModelHasReinforcementLabelsAssignedForPlates(WallStorageModel model)
        {
            return GetPlateDefinitionsUsedByAssignedPlates(model).All(plate =>
                !string.IsNullOrWhiteSpace(plate.ReinforcementLabel));
        }

        private bool WallModelHasConcreteLabelsAssignedForPlates(WallStorageModel model)
        {
            return GetPlateDefinitionsUsedByAssignedPlates(model).All(plate =>
                !string.IsNullOrEmpty(plate.ConcreteLabel));
        }

        private bool WallModelHasConcreteLabelsAssignedForStiffeners(WallStorageModel model)
        {
            return GetStiffenerDefinitionsUsedByAssignedStiffeners(model).All(stiffener =>
                !string.IsNullOrWhiteSpace(stiffener.ConcreteLabel));
        }

        private bool WallModelHasDesignCriteriaLabelsAssignedForStiffeners(WallStorageModel model)
        {
            return GetStiffenerDefinitionsUsedByAssignedStiffeners(model).All(stiffener =>
                !string.IsNullOrWhiteSpace(stiffener.DesignCriteriaLabel));
        }

        /// <summary>
        /// Keeps a definition only when some plate's PlateLabel equals its Label, so an
        /// unreferenced definition can never fail a label rule. Example: with definitions A and B
        /// and plates labelled only A, just A is checked. If no plate references any definition,
        /// All runs over an empty list and each plate label rule passes.
        /// </summary>
        private List<PlateDefinition> GetPlateDefinitionsUsedByAssignedPlates(WallStorageModel model)
        {
            return model.PlateDefinitions
                .Where(plateDefinition => model.Plates.Any(plate => plate.Assignments.PlateLabel == plateDefinition.Label)).ToList();
        }

        /// <summary>
        /// Same filtering for stiffeners, matched through each linear object's StiffenerLabel; the
        /// cost grows with definitions times linear objects.
        /// </summary>
        private List<StiffenerDefinition> GetStiffenerDefinitionsUsedByAssignedStiffeners(WallStorageModel model)
        {
            return model.StiffenerDefinitions.Where(stiffenerDefinition =>
                    model.LinearObjects.Any(linearObject =>
                        linearObject.Assignments.StiffenerLabel == stiffenerDefinition.Label))
                .ToList();
        }
    }
}
