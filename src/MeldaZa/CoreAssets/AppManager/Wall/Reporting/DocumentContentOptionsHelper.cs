/*
 * Sets which report content options are enabled from a wall model's input and analysis results,
 * and builds one child option per load combination under the combination result options.
 * UpdateOptionStates first enables every option, then updates the definitions, assignments,
 * analytical model and results sections in turn. Each section disables entries whose data is
 * absent, setting leaf options before calling UpdateIsEnabled on their parent groups.
 * RebuildLoadCombinationOptions replaces the children of the service and ultimate result options;
 * those options can only be enabled once they have children, so rebuilding should come before
 * UpdateOptionStates. Both methods work on the Options tree and Model passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using EngineSupport;
using Helpers;
using MeshLoading;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.GUI;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting
{
    /// <summary>
    /// Manages the content of a document.
    /// </summary>
    public sealed class DocumentContentOptionsHelper
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="options">File content data manager.</param>
        /// <param name="model">The model to report on.</param>
        public DocumentContentOptionsHelper(WallDocumentContentOptions options, WallReportingModel model)
        {
            // Both arguments are required; every method reads Options and Model without a null
            // check on them.
            Options = options ?? throw new ArgumentNullException(nameof(options));
            Model = model ?? throw new ArgumentNullException(nameof(model));
        }

        /// <summary>
        /// File content data manager.
        /// </summary>
        public WallDocumentContentOptions Options { get; }

        /// <summary>
        /// The model to report on.
        /// </summary>
        public WallReportingModel Model { get; }

        /// <summary>
        /// Update the enabled state of all options from the model input and results.
        /// </summary>
        public void UpdateOptionStates()
        {
            // Results count as available only when they exist and the analyzer finished with
            // Completed or AnalysisOnly; any other status disables the Results section here.
            bool resultsAvailable = Model.Results != null &&
                                    (Model.Results?.AnalyzerResult == WallAnalysisRunner.AnalysisStatus.Completed ||
                                     Model.Results?.AnalyzerResult == WallAnalysisRunner.AnalysisStatus.AnalysisOnly);

            // Enabling everything first means each section update below only has to switch off
            // what the model lacks; an option that no section assigns stays enabled from this
            // step.
            Options.GetOptions().ForEach(option => option.IsEnabled = true);
            // This is only a starting state, because UpdateResultsOptionsOptions runs last and
            // sets the Results subtree again from the cached result data rather than from the
            // analyzer status.
            Options.Results.SetIsEnabled(resultsAvailable);

            // The sections are independent, but each one sets its leaves before its group's
            // UpdateIsEnabled so the groups see the current leaf values.
            UpdateDefinitionsOptions();
            UpdateAssignmentsOptions();
            UpdateModelAndElementsOptions();
            UpdateResultsOptionsOptions();
        }

        /// <summary>
        /// Rebuild the options for all load combinations under the corresponding reporting options.
        /// </summary>
        public void RebuildLoadCombinationOptions()
        {
            // Service combinations feed five result options. Wall cross-sectional forces appear
            // only in the ultimate list below, so they get six.
            UpdateServiceCombinationResultOptions(Options.ResultsServiceNodalDisplacements);
            UpdateServiceCombinationResultOptions(Options.ResultsServiceReactions);
            UpdateServiceCombinationResultOptions(Options.ResultsServiceSumOfReactions);
            UpdateServiceCombinationResultOptions(Options.ResultsServicePlateInternalForces);
            UpdateServiceCombinationResultOptions(Options.ResultsServiceStiffenerInternalForces);

            UpdateUltimateCombinationResultOptions(Options.ResultsUltimateNodalDisplacements);
            UpdateUltimateCombinationResultOptions(Options.ResultsUltimateReactions);
            UpdateUltimateCombinationResultOptions(Options.ResultsUltimateSumOfReactions);
            UpdateUltimateCombinationResultOptions(Options.ResultsUltimatePlateInternalForces);
            UpdateUltimateCombinationResultOptions(Options.ResultsUltimateWallCrossSectionalForces);
            UpdateUltimateCombinationResultOptions(Options.ResultsUltimateStiffenerInternalForces);
        }

        /// <summary>
        /// Only a node without child options is decided by the list: a null or empty list disables
        /// it, a non-empty one enables it. A node that has children keeps its current state. For
        /// example, with two horizontal grid lines and no vertical ones, a childless vertical node
        /// is disabled and the horizontal node is enabled.
        /// </summary>
        private void EnableNodeIfChildOptionEnabled<T>(Option node, List<T> childFlags)
        {
            if (!node.Children.Any())
                node.IsEnabled = childFlags?.Any() == true;
        }

        /// <summary>
        /// The test is whether the node has any children at all, not whether those children are
        /// enabled. A combination result option with no combination children is therefore disabled
        /// even when process is true.
        /// </summary>
        private void EnableIfAnyChildEnabled(Option node, bool process)
        {
            node.IsEnabled = process && node.Children.Any();
        }

        /// <summary>
        /// The computed value is passed back through SetIsEnabled, the same call this class uses to
        /// switch whole sections such as Options.Results, so the node's combination children are
        /// set along with it.
        /// </summary>
        private void EnableAndCascadeIfAnyChild(Option node, bool process)
        {
            EnableIfAnyChildEnabled(node, process);
            node.SetIsEnabled(node.IsEnabled);
        }

        private void UpdateUltimateCombinationResultOptions(Option option)
        {
            // Model.Input is dereferenced without a null check, so it must be set before
            // rebuilding combination options.
            List<LoadCombinationDefinition> combinations = Model.Input.UltimateLoadCombinations;
            UpdateCombinationResultOptions(option, combinations);
        }

        private void UpdateServiceCombinationResultOptions(Option option)
        {
            List<LoadCombinationDefinition> combinations = Model.Input.ServiceLoadCombinations;
            UpdateCombinationResultOptions(option, combinations);
        }

        /// <summary>
        /// Existing children are discarded and one child is added per combination. If the list is
        /// empty, the option is left with no children, which later keeps it disabled in
        /// UpdateResultsOptionsOptions.
        /// </summary>
        private void UpdateCombinationResultOptions(Option option, List<LoadCombinationDefinition> combinations)
        {
            // One builder is reused for both strings of every combination. It is cleared before
            // each string is built.
            StringBuilder idBuilder = new StringBuilder(200);

            option.Children.Clear();

            option.Children.EnsureTotalCapacity(combinations.Count);
            for (int i = 0; i < combinations.Count; i++)
            {
                LoadCombinationDefinition combination = combinations[i];

                idBuilder.Clear();
                // The display name is the parent's bookmark name plus the combination index. For
                // example, bookmark "Disp" with index 2 gives "Disp_2".
                idBuilder.Append(option.BookmarkName);
                idBuilder.Append("_");
                idBuilder.Append(i);
                string displayName = idBuilder.ToString();

                idBuilder.Clear();
                // The option must be a ReportGeneration.IdentifiedOption, or this cast throws. The
                // id is the parent id, the index and the processed label. The index keeps ids
                // distinct even when two combinations share a label.
                idBuilder.Append(((ReportGeneration.IdentifiedOption)option).Id);
                idBuilder.Append("_");
                idBuilder.Append(i);
                idBuilder.Append("_");
                // A null label appends nothing, so the id then ends with the trailing underscore.
                idBuilder.Append(combination.Label?.ReplaceSpecialChars("___"));
                string id = idBuilder.ToString();

                Options.AddOption(option, id, displayName, false);
            }
        }

        private void UpdateDefinitionsOptions()
        {
            WallStorageModel storageModel = Model.Input;
            // Without input, the whole Definitions section is disabled and none of its leaves are
            // evaluated.
            if (storageModel == null)
            {
                Options.Definitions.SetIsEnabled(false);
                return;
            }
            
            // These collections are used without null-conditional access, so the storage model
            // must supply them non-null.
            bool platesDefined = storageModel.PlateDefinitions.Any();
            bool stiffenersDefined = storageModel.StiffenerDefinitions.Any();
            bool concreteDefinitions = storageModel.ConcreteDefinitions.Any();
            bool reinforcementDefinitions = storageModel.ReinforcementDefinitions.Any();
            bool plateCrackingCoefficientDefinitions = storageModel.PlateCrackingCoefficientDefinitions.Any();
            bool plateDesignCriteriaDefinitions = storageModel.PlateDesignCriteriaDefinitions.Any();
            bool stiffenerCrackingCoefficientDefinitions = storageModel.StiffenerCrackingCoefficientDefinitions.Any();
            bool stiffenerDesignCriteriaDefinitions = storageModel.StiffenerDesignCriteriaDefinitions.Any();
            bool supportsDefined = storageModel.SupportDefinitions.Any();
            bool springsDefined = storageModel.SpringDefinitions.Any();
            bool loadCasesDefined = storageModel.LoadCaseDefinitions.Any();
            // The combinations option needs at least one combination of either kind, service or
            // ultimate.
            bool loadCombinationsDefined = storageModel.ServiceLoadCombinations.Any() || storageModel.UltimateLoadCombinations.Any();

            // The grid group is enabled when any grid line exists. Its vertical and horizontal
            // nodes are then decided separately by the IsHorizontal flag.
            Options.DefinitionsGrid.IsEnabled = Model.Input.GridLines.Any();
            EnableNodeIfChildOptionEnabled(Options.DefinitionsGridVertical,
                                           Model.Input.GridLines.Where(gridLine => !gridLine.IsHorizontal).ToList());
            EnableNodeIfChildOptionEnabled(Options.DefinitionsGridHorizontal,
                                           Model.Input.GridLines.Where(gridLine => gridLine.IsHorizontal).ToList());

            Options.DefinitionsObjectsPlates.IsEnabled = platesDefined;
            Options.DefinitionsObjectsStiffenerProperties.IsEnabled = stiffenersDefined;
            // Stiffener properties and stiffener geometry both depend only on whether stiffener
            // definitions exist.
            Options.DefinitionsObjectsStiffenerGeometry.IsEnabled = stiffenersDefined;
            Options.DefinitionsObjects.UpdateIsEnabled();

            Options.DefinitionPropertiesConcrete.IsEnabled = concreteDefinitions;
            Options.DefinitionsPropertiesReinforcement.IsEnabled = reinforcementDefinitions;
            Options.DefinitionsPropertiesPlateCrackingCoefficients.IsEnabled = plateCrackingCoefficientDefinitions;
            Options.DefinitionsPropertiesPlateDesignCriteria.IsEnabled = plateDesignCriteriaDefinitions;
            Options.DefinitionsPropertiesStiffenerCrackingCoefficients.IsEnabled = stiffenerCrackingCoefficientDefinitions;
            Options.DefinitionsPropertiesStiffenerDesignCriteria.IsEnabled = stiffenerDesignCriteriaDefinitions;
            Options.DefinitionsProperties.UpdateIsEnabled();

            Options.DefinitionsRestraintsSupports.IsEnabled = supportsDefined;
            Options.DefinitionsRestraintsSprings.IsEnabled = springsDefined;
            Options.DefinitionsRestraints.UpdateIsEnabled();

            Options.DefinitionsLoadsCases.IsEnabled = loadCasesDefined;
            Options.DefinitionsLoadsCombinations.IsEnabled = loadCombinationsDefined;
            Options.DefinitionsLoads.UpdateIsEnabled();

            // The top-level Definitions group is updated last, after all of its subgroups have
            // been recomputed.
            Options.Definitions.UpdateIsEnabled();
        }

        private void UpdateAssignmentsOptions()
        {
            WallStorageModel storageModel = Model.Input;
            if (storageModel != null)
            {
                // Unlike the definitions, these collections may be null; null is treated the same
                // as empty.
                bool nodesDefined = storageModel.Nodes?.Any() == true;
                bool platesDefined = storageModel.Plates?.Any() == true;
                bool stiffenersDefined = storageModel.LinearObjects?.Any() == true;

                // Point loads are enabled when at least one node carries a non-empty PointLoads
                // assignment. The three load checks below apply the same rule to plates and linear
                // objects.
                bool pointLoadsDefined = storageModel.Nodes?.Any(a => a.Assignments?.PointLoads?.Any() == true) == true;
                bool uniformAreaLoadsDefined = storageModel.Plates?.Any(a => a.Assignments?.UniformAreaLoadAssignments?.Any() == true) == true;
                bool linearAreaLoadsDefined = storageModel.Plates?.Any(a => a.Assignments?.LinearAreaLoadAssignments?.Any() == true) == true;
                bool uniformLineLoadsDefined = storageModel.LinearObjects?.Any(a => a.Assignments?.UniformLineLoads?.Any() == true) == true;

                Options.AssignmentsNodes.IsEnabled = nodesDefined;
                Options.AssignmentsPlates.IsEnabled = platesDefined;
                Options.AssignmentsStiffeners.IsEnabled = stiffenersDefined;
                Options.AssignmentsPointLoads.IsEnabled = pointLoadsDefined;
                Options.AssignmentsUniformAreaLoads.IsEnabled = uniformAreaLoadsDefined;
                Options.AssignmentsLinearAreaLoads.IsEnabled = linearAreaLoadsDefined;
                Options.AssignmentsUnfiormLineLoads.IsEnabled = uniformLineLoadsDefined;

                Options.Assignments.UpdateIsEnabled();
            }
            else
            {
                Options.Assignments.SetIsEnabled(false);
            }
        }

        private void UpdateModelAndElementsOptions()
        {
            // The analytical model comes from the solver results, so this section stays disabled
            // until an analysis has produced one, even if input exists.
            AnalyticalModel analyticalModel = Model.Results?.OriginalAnalyticalModel;

            if (analyticalModel != null && Model.Input != null)
            {
                // GetSortedElements is called once per check here, so it runs up to three times in
                // this method.
                bool plateElementsExist = analyticalModel?.GetSortedElements()?.Any() == true;
                bool stiffenerElementsExist = analyticalModel?.StiffenerElements?.Any() == true;

                // The loaded-plate checks look at the analytical elements' ModelShape assignments,
                // not at the storage model's plates.
                bool platesWithUniformAreaLoadExist = analyticalModel?.GetSortedElements()?.Any(p => p.ModelShape?.Assignments?.UniformAreaLoadAssignments?.Any() == true) == true;
                bool platesWithLinearAreaLoadExist = analyticalModel?.GetSortedElements()?.Any(p => p.ModelShape?.Assignments?.LinearAreaLoadAssignments?.Any() == true) == true;
                bool stiffenerWithUniformLineLoadExist = analyticalModel?.StiffenerElements?.Any(s => s.LinearObject?.Assignments?.UniformLineLoads?.Any() == true) == true;

                Options.AnalyticalGeometryPlateElements.IsEnabled = plateElementsExist;
                Options.AnalyticalGeometryStiffenerElements.IsEnabled = stiffenerElementsExist;
                Options.AnalyticaGeometry.UpdateIsEnabled();

                // Geometry and properties share the same element flags, so the two groups are
                // always enabled or disabled together.
                Options.AnalyticalPropertiesPlateElements.IsEnabled = plateElementsExist;
                Options.AnalyticalPropertiesStiffenerElements.IsEnabled = stiffenerElementsExist;
                Options.AnalyticalProperties.UpdateIsEnabled();

                Options.AnalyticalLoadedPlateUniformAreaLoads.IsEnabled = platesWithUniformAreaLoadExist;
                Options.AnalyticalLoadedPlateLinearAreaLoads.IsEnabled = platesWithLinearAreaLoadExist;
                Options.AnalyticalLoadedPlate.UpdateIsEnabled();

                // The loaded-stiffener group has a single leaf, so its state follows that leaf.
                Options.AnalyticalLoadedStiffenerUnfiormLineLoads.IsEnabled = stiffenerWithUniformLineLoadExist;
                Options.AnalyticalLoadedStiff.UpdateIsEnabled();

                // The parent order matters: the plate and stiffener loaded groups are updated
                // above, then AnalyticalLoaded, then AnalyticalModel.
                Options.AnalyticalLoaded.UpdateIsEnabled();
                Options.AnalyticalModel.UpdateIsEnabled();
            }
            else
            {
                Options.AnalyticalModel.SetIsEnabled(false);
            }
        }

        private void UpdateResultsOptionsOptions()
        {
            WallSolverState resultsObject = Model.Results;
            WallStorageModel modelObject = Model.Input;

            // Results need the solver state, the raw engine results, the user-unit cache and the
            // input. If any is missing, the whole Results section is disabled.
            if (Model.Results != null && Model.Results.EngineResults != null && Model.Results.EngineResultsCacheInUserUnits != null && modelObject != null)
            {
                bool solverWarningAndErrorMessagesExist = resultsObject.EngineResults.SolverItems?.Any() == true;

                bool nodeDisplacementResultsExist = resultsObject.EngineResultsCacheInUserUnits.NodeDisplacementEnvelopes?.Any() == true;
                bool plateFlexureReinforcementResultsExist = resultsObject.EngineResultsCacheInUserUnits.PlateFlexureReinforcementEnvelopes?.Any() == true;
                // Shear envelopes count only when the solver options have the concrete shear check
                // switched on. Data present with the check Disabled still leaves both shear
                // options off. SolverOptions is read without a null check.
                bool wallConcreteShearInPlaneResultsExist = resultsObject.EngineResultsCacheInUserUnits.WallConcreteInPlaneShearStrengthEnvelopes?.Any() == true &&
                                                            modelObject.SolverOptions.CheckConcreteShearStrength != CheckConcreteShearStrength.Disabled;
                bool wallConcreteShearOutOfPlaneResultsExist = resultsObject.EngineResultsCacheInUserUnits.WallConcreteOutOfPlaneShearStrengthEnvelopes?.Any() == true &&
                                                               modelObject.SolverOptions.CheckConcreteShearStrength != CheckConcreteShearStrength.Disabled;
                bool stiffenerFlexureReinforcementResultsExist = resultsObject.EngineResultsCacheInUserUnits.StiffenerFlexureReinforcementEnvelopes?.Any() == true;
                bool stiffenerShearReinforcementResultsExist = resultsObject.EngineResultsCacheInUserUnits.StiffenerShearReinforcementEnvelopes?.Any() == true;
                bool stiffenerTorsionReinforcementResultsExist = resultsObject.EngineResultsCacheInUserUnits.StiffenerTorsionReinforcementEnvelopes?.Any() == true;
                bool stiffenerReinforcementSummatyResultsExist = resultsObject.EngineResultsCacheInUserUnits.StiffenerReinforcementEnvelopeSummary?.Any() == true;

                // These per-combination caches decide the combination result options, while the
                // envelope collections above decide the envelope options.
                bool nodeDisplacementCombinationResultsExist = resultsObject.EngineResultsCacheInUserUnits.NodeDisplacements?.Any() == true;
                bool reactionsCombinationResultsExist = resultsObject.EngineResultsCacheInUserUnits.NodeReactions?.Any() == true;
                bool plateInternalForcesCombinationResultsExist = resultsObject.EngineResultsCacheInUserUnits.AreaElementInternalForcesAndMoments?.Any() == true;
                bool stiffenerInternalForcesCombinationResultsExist = resultsObject.EngineResultsCacheInUserUnits.StiffenerInternalForces?.Any() == true;
                bool nodalResultsCombinationResultsExist = resultsObject.EngineResultsCacheInUserUnits.CrossSectionalForces?.Any() == true;

                Options.ResultsSolverMessages.IsEnabled = solverWarningAndErrorMessagesExist;

                Options.ResultsEnvelopeNodalDisplacements.IsEnabled = nodeDisplacementResultsExist;
                Options.ResultsEnvelopePlateFlexureReinforcement.IsEnabled = plateFlexureReinforcementResultsExist;
                Options.ResultsEnvelopeStiffenerFlexureReinforcement.IsEnabled = stiffenerFlexureReinforcementResultsExist;
                Options.ResultsEnvelopeStiffenerShearReinforcement.IsEnabled = stiffenerShearReinforcementResultsExist;
                Options.ResultsEnvelopeStiffenerTorsionReinforcement.IsEnabled = stiffenerTorsionReinforcementResultsExist;
                Options.ResultsEnvelopeStiffenerReinforcementSummary.IsEnabled = stiffenerReinforcementSummatyResultsExist;
                Options.ResultsEnvelopeWallInPlaneShear.IsEnabled = wallConcreteShearInPlaneResultsExist;
                Options.ResultsEnvelopeWallOutOfPlaneShear.IsEnabled = wallConcreteShearOutOfPlaneResultsExist;
                // The wall shear group is updated before ResultsEnvelope, which contains it.
                Options.ResultsEnvelopeWallShear.UpdateIsEnabled();
                Options.ResultsEnvelope.UpdateIsEnabled();

                // Each combination option needs both its result data and at least one combination
                // child from RebuildLoadCombinationOptions.
                EnableAndCascadeIfAnyChild(Options.ResultsServiceNodalDisplacements, nodeDisplacementCombinationResultsExist);
                EnableAndCascadeIfAnyChild(Options.ResultsServiceReactions, reactionsCombinationResultsExist);
                // Reactions and sum of reactions share one flag, as they are both based on
                // NodeReactions.
                EnableAndCascadeIfAnyChild(Options.ResultsServiceSumOfReactions, reactionsCombinationResultsExist);
                EnableAndCascadeIfAnyChild(Options.ResultsServicePlateInternalForces, plateInternalForcesCombinationResultsExist);
                EnableAndCascadeIfAnyChild(Options.ResultsServiceStiffenerInternalForces, stiffenerInternalForcesCombinationResultsExist);
                Options.ResultsService.UpdateIsEnabled();

                // The ultimate options reuse the same data flags as the service options above.
                // Their enabled state can only differ through their own combination children.
                EnableAndCascadeIfAnyChild(Options.ResultsUltimateNodalDisplacements, nodeDisplacementCombinationResultsExist);
                EnableAndCascadeIfAnyChild(Options.ResultsUltimateReactions, reactionsCombinationResultsExist);
                EnableAndCascadeIfAnyChild(Options.ResultsUltimateSumOfReactions, reactionsCombinationResultsExist);
                EnableAndCascadeIfAnyChild(Options.ResultsUltimatePlateInternalForces, plateInternalForcesCombinationResultsExist);
                EnableAndCascadeIfAnyChild(Options.ResultsUltimateStiffenerInternalForces, stiffenerInternalForcesCombinationResultsExist);
                // Wall cross-sectional forces exist only for ultimate combinations and use the
                // CrossSectionalForces cache.
                EnableAndCascadeIfAnyChild(Options.ResultsUltimateWallCrossSectionalForces, nodalResultsCombinationResultsExist);
                Options.ResultsUltimate.UpdateIsEnabled();

                // The top-level Results group is updated only after the envelope, service and
                // ultimate groups have been recomputed.
                Options.Results.UpdateIsEnabled();
            }
            else
            {
                Options.Results.SetIsEnabled(false);
            }
        }
    }
}
