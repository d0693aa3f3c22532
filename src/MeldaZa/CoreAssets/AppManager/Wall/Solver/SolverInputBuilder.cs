/*
 * Translates a wall storage model and its meshed analytical model into the kernel solver's Model.
 * BuildModel fills the Model's lists with joints, supports, material and criteria definitions,
 * loads, elements, load combinations and options. DefinitionsIndexCache turns string labels into
 * integer positions; its ItemIndex maps are built from the same storage lists, in the same order,
 * that fill the material and criteria lists, so each index points at the matching list entry. Load
 * case strings are parsed into the LoadCases enum, and any string that fails to parse stops the
 * build with an AnalyticalModelException. The CancellationChecker given to the constructor is
 * polled only in the point load and line load loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeshLoading;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using Model = MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.Model;
using PointLoadAssignment = MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.PointLoadAssignment;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver
{
    public sealed class SolverInputBuilder
    {
        /// <summary>
        /// Polled once per joint while point loads are converted and once per linear element after
        /// its line loads; no other loop checks it.
        /// </summary>
        private readonly CancellationChecker cancellationToken;

        public SolverInputBuilder(CancellationChecker cancellationToken)
        {
            this.cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Builds a new Model on each call and keeps no state between calls apart from the
        /// cancellation checker. It throws on a null storage or analytical model. A label that has
        /// no matching definition raises a dictionary lookup exception, and an unparsable load case
        /// raises AnalyticalModelException, so no partial Model is returned.
        /// </summary>
        public Model BuildModel(WallStorageModel storage, AnalyticalModel analytical)
        {
            if (storage == null)
            {
                throw new ArgumentNullException(nameof(storage));
            }

            if (analytical == null)
            {
                throw new ArgumentNullException(nameof(analytical));
            }

            var model = new Model();
            var definitions = new DefinitionsIndexCache(storage);

            // Nodes are added in ascending joint Index, the same value every assignment below uses
            // to refer to a joint. The solver sees a flat plane, so Z is always 0 and the doubles
            // are narrowed to float.
            model.Nodes.AddRange(analytical.Joints.OrderBy(j => j.Index).Select(j => new Node(
                (float)j.Location.X,
                (float)j.Location.Y,
                0f)));

            // Only joints that have a support definition get a restraint, and restraints are
            // listed in ascending joint Index.
            model.RestrainedNodeAssignments.AddRange(analytical.Joints.Where(j => j.SupportDefinition != null)
                .OrderBy(j => j.Index)
                .Select(j => new RestrainedNodeAssignment(
                    j.Index,
                    j.SupportDefinition.Dx,
                    j.SupportDefinition.Dy,
                    j.SupportDefinition.Dz,
                    j.SupportDefinition.Rx,
                    j.SupportDefinition.Ry,
                    j.SupportDefinition.Rz)));

            // The material and criteria lists keep storage order, and DefinitionsIndexCache
            // indexes the same storage lists. That is why an IndexOf result used by the elements
            // below is a valid position in these lists; reordering either side would break this.
            model.ConcreteMaterials.AddRange(storage.ConcreteDefinitions.Select(c => new ConcreteMaterial(
                (float)c.CompressiveStrength,
                (float)c.YoungModulus,
                (float)c.PoissonRatio,
                (float)c.DensityAndUnitWeight,
                c.IsPrecast)));

            model.SteelMaterials.AddRange(storage.ReinforcementDefinitions.Select(s => new SteelMaterial(
                (float)s.YieldStrength,
                (float)s.YoungModulus)));

            model.PlateCrackingCoefficients.AddRange(storage.PlateCrackingCoefficientDefinitions.Select(p => new PlateCrackingCoefficient(
                (float)p.ServiceInPlane,
                (float)p.ServiceOutOfPlane,
                (float)p.UltimateInPlane,
                (float)p.UltimateOutOfPlane)));

            // Courtains is cast to int for the kernel; the remaining ratios and curtain locations
            // are narrowed to float.
            model.PlateDesignCriteria.AddRange(storage.PlateDesignCriteriaDefinitions.Select(p => new PlateDesignCriteria(
                (int)p.Courtains,
                (float)p.ReinforcementMinRatioHorizontal,
                (float)p.ReinforcementMaxRatioHorizontal,
                (float)p.ReinforcementMinRatioVertical,
                (float)p.ReinforcementMaxRatioVertical,
                (float)p.BackCourtainLocationHorizontal,
                (float)p.BackCourtainLocationVertical,
                (float)p.FrontCourtainLocationHorizontal,
                (float)p.FrontCourtainLocationVertical,
                p.AllowOneCourtainInThickWalls,
                p.AllowMinimumRatioBelowCode)));

            foreach (var joint in analytical.Joints)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Point loads are ordered by the position of their load case among the load case
                // definitions. A load case that is missing from the definitions makes IndexOf
                // throw KeyNotFoundException while sorting, before the TryParse below can report
                // it.
                foreach (var load in joint.PointLoads.OrderBy(l => definitions.LoadCases.IndexOf(l.LoadCase)))
                {
                    // Enum.TryParse also accepts numeric strings. Any other text that is not a
                    // LoadCases member name stops the build here.
                    if (Enum.TryParse(load.LoadCase, out LoadCases loadCase))
                    {
                        model.PointLoadAssignments.Add(new PointLoadAssignment(
                            joint.Index,
                            loadCase,
                            (float)load.Px,
                            (float)load.Py,
                            (float)load.Pz,
                            (float)load.Mx,
                            (float)load.My,
                            (float)load.Mz,
                            (float)load.Ez));
                    }
                    else
                    {
                        throw new AnalyticalModelException($"Unknown load case '{load.LoadCase}'", AnalyticalModelExceptionCode.UnknownLoadCase);
                    }
                }
            }

            foreach (var element in analytical.LinearElements)
            {
                // Each uniform line load becomes one assignment spanning the linear element's
                // start and end joints, in the order the assignments are stored.
                foreach (var load in element.LinearObject.Assignments.UniformLineLoads)
                {
                    if (Enum.TryParse(load.LoadCase, out LoadCases loadCase))
                    {
                        model.LineLoadAssignments.Add(new LineLoadAssignment(
                            element.StartJoint.Index,
                            element.EndJoint.Index,
                            loadCase,
                            (float)load.Wx,
                            (float)load.Wy,
                            (float)load.Wz,
                            (float)load.Eccentricity));
                    }
                    else
                    {
                        throw new AnalyticalModelException($"Unknown load case '{load.LoadCase}'", AnalyticalModelExceptionCode.UnknownLoadCase);
                    }
                }

                cancellationToken.ThrowIfCancellationRequested();
            }

            // These two maps are created once and then cleared for each element, so one element's
            // loads never leak into the next.
            var elementUniformAreaLoadsByCase = new Dictionary<string, UniformAreaLoadAssignment>();
            var elementLinearAreaLoadsByCase = new Dictionary<string, LinearAreaLoadAssignment>();

            foreach (var element in analytical.GetSortedElements())
            {
                // Elements with no uniform or linear area loads are skipped, so their load cases
                // are never parsed here.
                if (element.ModelShape.Assignments.UniformAreaLoadAssignments.Any()
                    || element.ModelShape.Assignments.LinearAreaLoadAssignments.Any())
                {
                    elementUniformAreaLoadsByCase.Clear();
                    elementLinearAreaLoadsByCase.Clear();
                    elementUniformAreaLoadsByCase.AddByKey(
                        element.ModelShape.Assignments.UniformAreaLoadAssignments,
                        assignment => assignment.LoadCase);
                    elementLinearAreaLoadsByCase.AddByKey(
                        element.ModelShape.Assignments.LinearAreaLoadAssignments,
                        assignment => assignment.LoadCase);

                    // Walking the storage load case definitions, not the element's assignments,
                    // emits each element's area loads in load case definition order. A case with
                    // neither kind of load is looked up like any other.
                    foreach (var loadCaseDefinition in storage.LoadCaseDefinitions)
                    {
                        if (Enum.TryParse(loadCaseDefinition.Case, out LoadCases loadCase))
                        {
                            var uniformLoad = elementUniformAreaLoadsByCase.GetValue(
                                ItemIndex.NormalizeLabel(loadCaseDefinition.Case));
                            var linearLoad = elementLinearAreaLoadsByCase.GetValue(
                                ItemIndex.NormalizeLabel(loadCaseDefinition.Case));
                            // The merger combines the uniform and linear assignment for this case
                            // into one uniform load; a null result means nothing is added for this
                            // element and case.
                            IUniformAreaLoadAssignment load = AreaLoadMerger.MergeAreaLoads(element, uniformLoad, linearLoad);
                            if (load != null)
                            {
                                model.AreaLoadAssignments.Add(new AreaLoadAssignment(
                                    element.Index,
                                    loadCase,
                                    (float)load.Wx,
                                    (float)load.Wy,
                                    (float)load.Wz));
                            }
                        }
                        else
                        {
                            throw new AnalyticalModelException($"Unknown load case '{loadCaseDefinition.Case}'", AnalyticalModelExceptionCode.UnknownLoadCase);
                        }
                    }
                }
            }

            // Springs keep storage order, matching the Springs index used for the assignments
            // below.
            model.PointSprings.AddRange(storage.SpringDefinitions.Select(spring => new PointSpring(
                (float)spring.Dx,
                (float)spring.Dy,
                (float)spring.Dz,
                (float)spring.Rx,
                (float)spring.Ry,
                (float)spring.Rz)));

            foreach (var joint in analytical.Joints)
            {
                // A joint with a null, empty or whitespace spring label gets no spring. Any other
                // label must name a spring definition, or IndexOf throws.
                if (!string.IsNullOrWhiteSpace(joint.SpringLabel))
                {
                    model.PointSpringAssignments.Add(new PointSpringAssignment(
                        definitions.Springs.IndexOf(joint.SpringLabel),
                        joint.Index));
                }
            }

            // ToDictionary throws if two plate definitions share a label, and it throws on a null
            // label.
            var definitionPlates = storage.PlateDefinitions.ToDictionary(x => x.Label);

            foreach (var element in analytical.GetSortedElements())
            {
                // Every sorted element must carry a plate label that exists in the definitions, or
                // the indexer throws KeyNotFoundException.
                var definition = definitionPlates[element.ModelShape.Assignments.PlateLabel];

                // The corner order passed to AreaElement is bottom left, bottom right, top left,
                // top right. The cracking coefficient index is -1 when the plate has no cracking
                // label.
                model.AreaElements.Add(new AreaElement(
                    element.BottomLeftJoint.Index,
                    element.BottomRightJoint.Index,
                    element.TopLeftJoint.Index,
                    element.TopRightJoint.Index,
                    (float)definition.Thickness,
                    definitions.Concrete.IndexOf(definition.ConcreteLabel),
                    definitions.Reinforcement.IndexOf(definition.ReinforcementLabel),
                    definitions.PlateCrackingCoefficients.IndexOfOrDefault(definition.CrackingCoefficientsLabel),
                    definitions.PlateDesignCriteria.IndexOf(definition.DesignCriteriaLabel)));
            }

            // As with plates, duplicate stiffener labels make ToDictionary throw, and an element
            // whose label is not defined fails the lookup below.
            var definitionStiffeners = storage.StiffenerDefinitions.ToDictionary(x => x.Label);

            foreach (var element in analytical.StiffenerElements)
            {
                var definition = definitionStiffeners[element.LinearObject.Assignments.StiffenerLabel];

                // The section index comes from the stiffener's own label, so it is the position of
                // the definition in StiffenerSections, which is filled from the same list further
                // down.
                model.LineElements.Add(new LineElement(
                    element.StartJoint.Index,
                    element.EndJoint.Index,
                    definitions.Stiffeners.IndexOf(definition.Label),
                    definitions.Concrete.IndexOf(definition.ConcreteLabel),
                    definitions.Reinforcement.IndexOf(definition.ReinforcementLabel),
                    definitions.StiffenerCrackingCoefficients.IndexOfOrDefault(definition.CrackingCoefficientsLabel),
                    definitions.StiffenerDesignCriteria.IndexOf(definition.DesignCriteriaLabel)));
            }

            // Service combinations are added before ultimate ones, so the ultimate combinations
            // always follow all service combinations in LoadCombinations.
            ConvertLoadCombinations(storage.ServiceLoadCombinations, model, LoadLevel.Service);

            ConvertLoadCombinations(storage.UltimateLoadCombinations, model, LoadLevel.Ultimate);

            model.Options.AnalysisOptions.DesignOnly = storage.SolverOptions.RunOption == RunOption.Design;
            // Only the first load case definition's self-weight flag is read. With no load case
            // definitions the option is false.
            model.Options.AnalysisOptions.IncludeSelfWeightWithCaseA = storage.LoadCaseDefinitions.Any() && storage.LoadCaseDefinitions[0].IsSelfWeightIncluded;

            // These enum casts map by underlying numeric value, so the storage and kernel enums
            // must keep matching member values.
            model.Options.DesignOptions.DesignCode = (DesignCodes)storage.ModelInfo.DesignCode;
            model.Options.DesignOptions.IncludeSecondOrderEffect = storage.SolverOptions.IncludeSecondOrderEffects;
            model.Options.DesignOptions.WallShearDesign = (DesignOptions.WallShearDesigns)storage.SolverOptions.CheckConcreteShearStrength;
            model.Options.EnvironmentOptions.MetricUnitForUI = storage.ModelInfo.UnitSystem == UnitSystem.SIMetric;

            model.StiffenerSections.AddRange(storage.StiffenerDefinitions.Select(s => new StiffenerSection(
                (StiffenerSection.StiffenerSectionType)s.SectionType,
                (StiffenerSection.StiffenerProjection)s.FlangeProjection,
                (float)s.DimensionB,
                (float)s.DimensionD,
                (float)s.FlangeWidthLeft,
                (float)s.FlangeWidthRight,
                (float)s.FlangeThicknessLeft,
                (float)s.FlangeThicknessRight)));
            model.StiffenerCrackingCoefficients.AddRange(storage.StiffenerCrackingCoefficientDefinitions.Select(s => new StiffenerCrackingCoefficient(
                (float)s.Area,
                (float)s.InertiaY,
                (float)s.InertiaZ,
                (float)s.Torsion)));
            // For a circular layout both cover slots use the left/right values. For example, with
            // left/right cover 40 and front/back cover 50, a circular stiffener passes 40 and 40,
            // while any other layout passes 50 and 40.
            model.StiffenerDesignCriteria.AddRange(storage.StiffenerDesignCriteriaDefinitions.Select(s => new StiffenerDesignCriteria(
                (StiffenerReinforcementArrangement)s.Layout,
                (float)(s.Layout == StiffenerReinforcementLayout.Circular ? s.CoverLongitudinalLeftRight : s.CoverLongitudinalFrontBack),
                (float)s.CoverLongitudinalLeftRight,
                (float)(s.Layout == StiffenerReinforcementLayout.Circular ? s.CoverTransverseLeftRight : s.CoverTransverseFrontBack),
                (float)s.CoverTransverseLeftRight,
                (float)s.MaxReinforcementRatio,
                (float)s.MinReinforcementRatio)));

            // Row positions are copied from the analytical grid's Y lines, narrowed to float.
            model.Rows.AddRange(analytical.Lines.LinesY.Select(l => (float)l));

            return model;
        }

        /// <summary>
        /// Adds one kernel LoadCombination per storage combination, in list order, all tagged with
        /// the given load level. Each coefficient's load case is parsed the same way as the loads,
        /// and an unknown case throws before that combination is added.
        /// </summary>
        private void ConvertLoadCombinations(IList<LoadCombinationDefinition> combinations, Model model, global::MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.LoadLevel loadLevel)
        {
            foreach (var combination in combinations)
            {
                var converted = new global::MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.LoadCombination(loadLevel);

                foreach (var coefficient in combination.LoadCaseCoefficients)
                {
                    if (Enum.TryParse(coefficient.LoadCase, out LoadCases loadCase))
                    {
                        converted.Factors.Add(
                            loadCase,
                            coefficient.Coefficient);
                    }
                    else
                    {
                        throw new AnalyticalModelException($"Unknown load case '{coefficient.LoadCase}'", AnalyticalModelExceptionCode.UnknownLoadCase);
                    }
                }

                model.LoadCombinations.Add(converted);
            }
        }

        /// <summary>
        /// Built once per BuildModel call. It holds one label-to-position map for each definition
        /// list that elements, assignments or load ordering refer to by label.
        /// </summary>
        private sealed class DefinitionsIndexCache
        {
            private readonly ItemIndex reinforcement;
            private readonly ItemIndex concrete;
            private readonly ItemIndex plateCrackingCoefficients;
            private readonly ItemIndex plateDesignCriteria;
            private readonly ItemIndex loadCases;
            private readonly ItemIndex springs;
            private readonly ItemIndex stiffeners;
            private readonly ItemIndex stiffenerCrackingCoefficients;
            private readonly ItemIndex stiffenerDesignCriteria;

            public DefinitionsIndexCache(WallStorageModel model)
            {
                // Load cases are indexed by their Case string rather than by Label, because this
                // map orders point loads and is keyed by the same strings the loads carry.
                loadCases = new ItemIndex(model.LoadCaseDefinitions.Select(x => x.Case));
                springs = new ItemIndex(model.SpringDefinitions);
                reinforcement = new ItemIndex(model.ReinforcementDefinitions);
                concrete = new ItemIndex(model.ConcreteDefinitions);
                plateCrackingCoefficients = new ItemIndex(model.PlateCrackingCoefficientDefinitions);
                plateDesignCriteria = new ItemIndex(model.PlateDesignCriteriaDefinitions);
                stiffeners = new ItemIndex(model.StiffenerDefinitions);
                stiffenerCrackingCoefficients = new ItemIndex(model.StiffenerCrackingCoefficientDefinitions);
                stiffenerDesignCriteria = new ItemIndex(model.StiffenerDesignCriteriaDefinitions);
            }

            public ItemIndex Reinforcement => reinforcement;

            public ItemIndex Concrete => concrete;

            public ItemIndex PlateCrackingCoefficients => plateCrackingCoefficients;

            public ItemIndex PlateDesignCriteria => plateDesignCriteria;

            public ItemIndex LoadCases => loadCases;

            public ItemIndex Springs => springs;

            public ItemIndex Stiffeners => stiffeners;

            public ItemIndex StiffenerCrackingCoefficients => stiffenerCrackingCoefficients;

            public ItemIndex StiffenerDesignCriteria => stiffenerDesignCriteria;
        }

        /// <summary>
        /// Maps each label to its zero-based position in the sequence it was built from. For
        /// example, definitions labelled A, B, C give A→0, B→1, C→2.
        /// </summary>
        private sealed class ItemIndex
        {
            private readonly Dictionary<string, int> itemIndex;

            public ItemIndex(IEnumerable<IDefinition> orderedItems)
            {
                // ToDictionary throws on a duplicate or null label, so every list indexed here
                // must have unique, non-null labels.
                itemIndex = orderedItems.Select((item, i) => new { item = NormalizeLabel(item.Label), index = i })
                    .ToDictionary(item => item.item, item => item.index);
            }

            public ItemIndex(IEnumerable<string> orderedItems)
            {
                itemIndex = orderedItems.Select((item, i) => new { item = NormalizeLabel(item), index = i })
                    .ToDictionary(item => item.item, item => item.index);
            }

            /// <summary>
            /// An unknown label throws KeyNotFoundException instead of returning a sentinel.
            /// </summary>
            public int IndexOf(string label) => itemIndex[NormalizeLabel(label)];

            /// <summary>
            /// A null, empty or whitespace label returns defaultValue, which is -1 unless one is
            /// passed. A non-blank label that is not in the map still throws through IndexOf.
            /// </summary>
            public int IndexOfOrDefault(string label, int defaultValue = -1)
            {
                if (!string.IsNullOrWhiteSpace(label))
                {
                    return IndexOf(label);
                }

                return defaultValue;
            }

            /// <summary>
            /// Returns the label unchanged, so lookups here and in the area load maps match exact,
            /// case-sensitive text.
            /// </summary>
            internal static string NormalizeLabel(string value) => value;
        }
    }
}
