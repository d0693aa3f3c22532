/*
 * Holds an editable wall model in memory: geometry collections (shapes, nodes, linear objects,
 * grid lines) alongside collections of definitions and load combinations, built either empty or
 * from a WallStorageModel. Loading wraps each stored item in its model type, and only then builds
 * the BoundingBoxTracker and DefinitionsCache over the filled collections. After that it rebuilds
 * the cache lookups and binds every label to a definition object. ResolveDefinitionLabels binds
 * assignments by looking labels up in the cache, while UpdateAllDefinitions pushes the definition
 * objects already held back through their setters. ToStorageModel converts everything back into a
 * new storage model, and the id helpers hand out the current maximum plus one.
 */
namespace MeldaZa.Products.Wall.Model {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MeldaZa.CoreAssets.AppManager.Wall.Core;
    using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
    using MeldaZa.CoreAssets.GUI.Framework.Collections;
    using MeldaZa.CoreAssets.Units;
    using MeldaZa.Products.Wall.Model.Entities;
    using MeldaZa.Products.Wall.Model.Entities.Assignments;
    using MeldaZa.Products.Wall.Model.Entities.Definitions;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;

    using global::App.UnitDisplay;
    using global::App.WallModelValidation;
    using Data.Validation;
    using DraftingSettingsModel;
    using Helpers;
    using MeshLoading;
    using WallUnitsModel;

    /// <summary>
    /// Root of the wall model; its collections are handed out directly through getters, so callers
    /// add and remove items on these same instances rather than on copies.
    /// </summary>
    internal sealed class WallModel : NotifyPropertyChangedObjectBase {
        /// <summary>
        /// Not readonly because each constructor builds the tracker itself, and the loading
        /// constructor waits until the collections are filled.
        /// </summary>
        private BoundingBoxTracker boundingBox;

        /// <summary>
        /// The initializer gives the parameterless constructor default settings, and the loading
        /// constructor replaces it with settings read from the stored model info.
        /// </summary>
        private readonly WallSettingsModel infoModel = new WallSettingsModel();
        /// <summary>
        /// Built with this model so it can look definitions up by label; FindPlate, FindLoadCase
        /// and the other finders below all go through it.
        /// </summary>
        private readonly DefinitionsCache wallDefinitions;

        /// <summary>
        /// A plain List, unlike the other collections, so adding or removing shapes raises no
        /// collection-changed notification from this list.
        /// </summary>
        private List<ShapeModel> shapes = new List<ShapeModel>();

        /// <summary>
        /// Readonly observable collections: each is created once here and filled in place by
        /// AddRange when loading.
        /// </summary>
        private readonly CustomObservableCollection<GridLineModel> gridLines = new CustomObservableCollection<GridLineModel>();

        private readonly CustomObservableCollection<NodeModel> nodes = new CustomObservableCollection<NodeModel>();
        private readonly CustomObservableCollection<LinearObjectModel> linearObjects = new CustomObservableCollection<LinearObjectModel>();
        private readonly CustomObservableCollection<LoadCaseDefinitionModel> loadCaseDefinitions = new CustomObservableCollection<LoadCaseDefinitionModel>();
        private readonly CustomObservableCollection<PlateDefinitionModel> plateDefinitions = new CustomObservableCollection<PlateDefinitionModel>();
        private readonly CustomObservableCollection<StiffenerDefinitionModel> stiffenerDefinitions = new CustomObservableCollection<StiffenerDefinitionModel>();
        private readonly CustomObservableCollection<ConcreteDefinitionModel> concreteDefinitions = new CustomObservableCollection<ConcreteDefinitionModel>();
        private readonly CustomObservableCollection<ReinforcementDefinitionModel> reinforcementDefinitions = new CustomObservableCollection<ReinforcementDefinitionModel>();
        private readonly CustomObservableCollection<PlateCrackingCoefficientDefinitionModel> plateCrackingCoefficientDefinitions = new CustomObservableCollection<PlateCrackingCoefficientDefinitionModel>();
        private readonly CustomObservableCollection<StiffenerCrackingCoefficientDefinitionModel> stiffenerCrackingCoefficientDefinitions = new CustomObservableCollection<StiffenerCrackingCoefficientDefinitionModel>();
        private readonly CustomObservableCollection<SupportDefinitionModel> supportDefinitions = new CustomObservableCollection<SupportDefinitionModel>();
        private readonly CustomObservableCollection<SpringDefinitionModel> springDefinitions = new CustomObservableCollection<SpringDefinitionModel>();
        private readonly CustomObservableCollection<PlateDesignCriteriaDefinitionModel> plateDesignCriteriaDefinitions = new CustomObservableCollection<PlateDesignCriteriaDefinitionModel>();
        private readonly CustomObservableCollection<StiffenerDesignCriteriaDefinitionModel> stiffenerDesignCriteriaDefinitions = new CustomObservableCollection<StiffenerDesignCriteriaDefinitionModel>();
        private readonly CustomObservableCollection<LoadCombinationDefinitionModel> ultimateLoadCombinations = new CustomObservableCollection<LoadCombinationDefinitionModel>();
        private readonly CustomObservableCollection<LoadCombinationDefinitionModel> serviceLoadCombinations = new CustomObservableCollection<LoadCombinationDefinitionModel>();

        /// <summary>
        /// Creates an empty model with default drafting settings, solver options and both unit sets
        /// taken from WallUnitsFactory; the tracker and cache are built while all collections are
        /// still empty.
        /// </summary>
        public WallModel() {
            this.boundingBox = new BoundingBoxTracker(this);
            this.DraftingSettings = new DraftingSettingsViewModel();
            this.EnglishUnits = new WallUnitsViewModel(WallUnitsFactory.GetWallUnits(UnitSystem.USCustomary));
            this.MetricUnits = new WallUnitsViewModel(WallUnitsFactory.GetWallUnits(UnitSystem.SIMetric));
            this.SolverOptions = new SolverOptions2();
            this.wallDefinitions = new DefinitionsCache(this);
        }

        /// <summary>
        /// Loads a stored model; a null argument throws ArgumentNullException before any member is
        /// touched.
        /// </summary>
        public WallModel(WallStorageModel model) {
            if (model == null) {
                throw new ArgumentNullException("model");
            }

            // Each 'as' cast in this constructor yields null instead of throwing when the stored
            // object does not implement the interface, and that null goes straight into the model
            // constructor.
            this.infoModel = new WallSettingsModel(model.ModelInfo as global::Wall.Project.IModelInfo);
            this.SolverOptions = new SolverOptions2(model.SolverOptions as SchemaAndOptions.IWallCrackingOptions);
            this.DraftingSettings = new DraftingSettingsViewModel(model.DraftingSettings);
            this.EnglishUnits = new WallUnitsViewModel(model.EnglishUnits);
            this.MetricUnits = new WallUnitsViewModel(model.MetricUnits);

            // Every collection is filled here, before the tracker and DefinitionsCache exist, so
            // both see the complete loaded data when they are created below.
            this.LoadCaseDefinitions.AddRange(model.LoadCaseDefinitions.Select(loadCaseDefinition => new LoadCaseDefinitionModel(loadCaseDefinition as ILoadCaseDefinition)));
            // Stored plates become ShapeModel items with no cast; ToStorageModel turns them back
            // into plates.
            this.Shapes.AddRange(model.Plates.Select(plate => new ShapeModel(plate)));
            this.Nodes.AddRange(model.Nodes.Select(node => new NodeModel(node as INode)));
            this.GridLines.AddRange(model.GridLines.Select(gridLine => new GridLineModel(gridLine as IGridLine)));

            this.LinearObjects.AddRange(model.LinearObjects.Select(lineObject => new LinearObjectModel(lineObject as ILinearObject)));

            this.PlateDefinitions.AddRange(model.PlateDefinitions.Select(plateDefinition => new PlateDefinitionModel(plateDefinition as IPlateDefinition)));
            this.StiffenerDefinitions.AddRange(model.StiffenerDefinitions.Select(stifferDefinition => new StiffenerDefinitionModel(stifferDefinition as IStiffenerDefinition)));
            this.ConcreteDefinitions.AddRange(model.ConcreteDefinitions.Select(concreteDefinition => new ConcreteDefinitionModel(concreteDefinition as IConcreteDefinition)));
            this.ReinforcementDefinitions.AddRange(model.ReinforcementDefinitions.Select(reinforcementDefinition => new ReinforcementDefinitionModel(reinforcementDefinition as IReinforcementDefinition)));
            this.PlateCrackingCoefficientDefinitions.AddRange(model.PlateCrackingCoefficientDefinitions.Select(plateCrackingCoefficientsDefinition => new PlateCrackingCoefficientDefinitionModel(plateCrackingCoefficientsDefinition as IPlateCrackingCoefficientDefinition)));
            this.StiffenerCrackingCoefficientDefinitions.AddRange(model.StiffenerCrackingCoefficientDefinitions.Select(stiffenerCrackingCoefficientsDefinition => new StiffenerCrackingCoefficientDefinitionModel(stiffenerCrackingCoefficientsDefinition as IStiffenerCrackingCoefficientDefinition)));
            this.SupportDefinitions.AddRange(model.SupportDefinitions.Select(supportDefinition => new SupportDefinitionModel(supportDefinition as ISupportDefinition)));
            this.SpringDefinitions.AddRange(model.SpringDefinitions.Select(springDefinition => new SpringDefinitionModel(springDefinition as ISpringDefinition)));
            this.PlateDesignCriteriaDefinitions.AddRange(model.PlateDesignCriteriaDefinitions.Select(plateDesignCriteriaDefinition => new PlateDesignCriteriaDefinitionModel(plateDesignCriteriaDefinition as IPlateDesignCriteriaDefinition)));
            this.StiffenerDesignCriteriaDefinitions.AddRange(model.StiffenerDesignCriteriaDefinitions.Select(stiffenerDesignCriteriaDefinition => new StiffenerDesignCriteriaDefinitionModel(stiffenerDesignCriteriaDefinition as IStiffenerDesignCriteriaDefinition)));
            this.UltimateLoadCombinations.AddRange(model.UltimateLoadCombinations.Select(loadCombinationDefinition => new LoadCombinationDefinitionModel(loadCombinationDefinition as ILoadCombinationDefinition)));
            this.ServiceLoadCombinations.AddRange(model.ServiceLoadCombinations.Select(loadCombinationDefinition => new LoadCombinationDefinitionModel(loadCombinationDefinition as ILoadCombinationDefinition)));

            // The tracker and definitions cache are built only now, after all collections hold
            // their loaded items.
            this.boundingBox = new BoundingBoxTracker(this);
            this.wallDefinitions = new DefinitionsCache(this);

            // Lookups are rebuilt before labels are resolved, so the Find calls inside
            // ResolveDefinitionLabels search the loaded definitions.
            this.Definitions.RebuildAllLookups();
            // Binds every stored label to its definition object, passing false for the
            // checkAllPlateDefinitions flag.
            this.ResolveDefinitionLabels(false);
        }

        public DefinitionsCache Definitions {
            get {
                return this.wallDefinitions;
            }
        }

        public WallSettingsModel ModelInfo {
            get {
                return this.infoModel;
            }
        }

        public List<ShapeModel> Shapes {
            get {
                return this.shapes;
            }
        }

        public BoundingBoxTracker BoundingBox {
            get {
                return this.boundingBox;
            }
        }

        public DraftingSettingsViewModel DraftingSettings { get; set; }

        public WallUnitsViewModel EnglishUnits { get; set; }

        public WallUnitsViewModel MetricUnits { get; set; }

        /// <summary>
        /// Picks MetricUnits when the settings say SIMetric and EnglishUnits for any other unit
        /// system, so swapping either unit set changes what Units returns.
        /// </summary>
        public WallUnitsViewModel Units => this.ModelInfo.UnitSystem == UnitSystem.SIMetric ? this.MetricUnits : this.EnglishUnits;

        /// <summary>
        /// Get-only, so it is set only by the constructors; ToStorageModel copies it into a new
        /// storage SolverOptions.
        /// </summary>
        public SolverOptions2 SolverOptions { get; }

        public CustomObservableCollection<GridLineModel> GridLines {
            get {
                return this.gridLines;
            }
        }

        public CustomObservableCollection<NodeModel> Nodes {
            get {
                return this.nodes;
            }
        }

        public CustomObservableCollection<LinearObjectModel> LinearObjects {
            get {
                return this.linearObjects;
            }
        }

        public CustomObservableCollection<LoadCaseDefinitionModel> LoadCaseDefinitions {
            get {
                return this.loadCaseDefinitions;
            }
        }

        public CustomObservableCollection<PlateDefinitionModel> PlateDefinitions {
            get {
                return this.plateDefinitions;
            }
        }

        public CustomObservableCollection<StiffenerDefinitionModel> StiffenerDefinitions {
            get {
                return this.stiffenerDefinitions;
            }
        }

        public CustomObservableCollection<ConcreteDefinitionModel> ConcreteDefinitions {
            get {
                return this.concreteDefinitions;
            }
        }

        public CustomObservableCollection<ReinforcementDefinitionModel> ReinforcementDefinitions {
            get {
                return this.reinforcementDefinitions;
            }
        }

        public CustomObservableCollection<PlateCrackingCoefficientDefinitionModel> PlateCrackingCoefficientDefinitions {
            get {
                return this.plateCrackingCoefficientDefinitions;
            }
        }

        public CustomObservableCollection<StiffenerCrackingCoefficientDefinitionModel> StiffenerCrackingCoefficientDefinitions {
            get {
                return this.stiffenerCrackingCoefficientDefinitions;
            }
        }

        public CustomObservableCollection<SupportDefinitionModel> SupportDefinitions {
            get {
                return this.supportDefinitions;
            }
        }

        public CustomObservableCollection<SpringDefinitionModel> SpringDefinitions {
            get {
                return this.springDefinitions;
            }
        }

        public CustomObservableCollection<PlateDesignCriteriaDefinitionModel> PlateDesignCriteriaDefinitions {
            get {
                return this.plateDesignCriteriaDefinitions;
            }
        }

        public CustomObservableCollection<StiffenerDesignCriteriaDefinitionModel> StiffenerDesignCriteriaDefinitions {
            get {
                return this.stiffenerDesignCriteriaDefinitions;
            }
        }

        public CustomObservableCollection<LoadCombinationDefinitionModel> UltimateLoadCombinations {
            get {
                return this.ultimateLoadCombinations;
            }
        }

        public CustomObservableCollection<LoadCombinationDefinitionModel> ServiceLoadCombinations {
            get {
                return this.serviceLoadCombinations;
            }
        }

        /// <summary>
        /// Counts only geometry: a model holding load cases or other definitions but no grid lines,
        /// shapes, nodes or linear objects still counts as empty.
        /// </summary>
        public bool IsModelEmpty() {
            return !this.GridLines.Any() &&
                   !this.Shapes.Any() &&
                   !this.Nodes.Any() &&
                   !this.LinearObjects.Any();
        }

        /// <summary>
        /// Checks only for a non-blank stiffener label on each linear object, not whether that
        /// label resolved to a definition.
        /// </summary>
        public bool HasLinearObjectStiffeners() {
            return this.LinearObjects.Any(l => !String.IsNullOrWhiteSpace(l.LinearObjectAssignments.StiffenerLabel));
        }

        /// <summary>
        /// True only when at least one shape is Solid and every Solid shape has the same PlateLabel
        /// as the first one. For example, solid labels P1, P1, P2 give false, and a model with no
        /// solid shapes also gives false.
        /// </summary>
        public bool HasUniformSolidPlate() {
            IList<ShapeModel> solidShapes = this.Shapes.Where(x => x.Assignments.PlateType == ShapeType.Solid).ToList();
            return solidShapes.Any() && solidShapes.All(x => x.Assignments.PlateLabel == solidShapes[0].Assignments.PlateLabel);
        }
        /// <summary>
        /// Hands the settings, solver options, the uniform-solid-plate result and the analysis flag
        /// to ShearStrengthPolicy; this method itself runs no solver.
        /// </summary>
        public void SolveModel(bool isAnalysis) {
            ShearStrengthPolicy.ApplyShearPolicy(this.ModelInfo, this.SolverOptions, this.HasUniformSolidPlate(), isAnalysis);
        }
        /// <summary>
        /// Passes each definition object it already holds back into its own setter with true,
        /// without looking labels up again. Plate and stiffener definitions go first, then the
        /// shapes, linear objects and nodes that refer to them.
        /// </summary>
        public void UpdateAllDefinitions() {
            foreach (PlateDefinitionModel plate in this.PlateDefinitions) {
                plate.UpdateConcreteDefinition(plate.ConcreteDefinition, true);
                plate.UpdateReinforcementDefinition(plate.ReinforcementDefinition, true);
                plate.UpdateStiffenerCrackingCoefficientDefinition(plate.CrackingCoefficientDefinition, true);
                plate.UpdateStiffenerDesignCriteriaDefinition(plate.DesignCriteriaDefinition, true);
            }

            // Same four refreshes as for plates, using the stiffener-specific cracking coefficient
            // and design criteria properties.
            foreach (StiffenerDefinitionModel stiffener in this.StiffenerDefinitions) {
                stiffener.UpdateConcreteDefinition(stiffener.ConcreteDefinition, true);
                stiffener.UpdateReinforcementDefinition(stiffener.ReinforcementDefinition, true);
                stiffener.UpdateStiffenerCrackingCoefficientDefinition(stiffener.StiffenerCrackingCoefficientDefinition, true);
                stiffener.UpdateStiffenerDesignCriteriaDefinition(stiffener.StiffenerDesignCriteriaDefinition, true);
            }

            // Shapes are refreshed after the plate definitions above, so each shape is re-set with
            // a plate definition whose own parts were already refreshed.
            foreach (ShapeModel plate in this.Shapes) {
                plate.Assignments.SetPlateDefinition(plate.Assignments.PlateDefinition, true);
            }

            foreach (LinearObjectModel lineObject in this.LinearObjects) {
                lineObject.LinearObjectAssignments.SetStiffenerDefinition(lineObject.LinearObjectAssignments.StiffenerDefinition, true);
                lineObject.LinearObjectAssignments.SetSupportDefinition(lineObject.LinearObjectAssignments.SupportDefinition, true);
            }

            foreach (NodeModel node in this.Nodes) {
                node.Assignments.SetSpringDefinition(node.Assignments.SpringDefinition, true);
                node.Assignments.SetSupportDefinition(node.Assignments.SupportDefinition, true);
            }
        }

        /// <summary>
        /// Rebinds every label-based reference to the object the DefinitionsCache finds for that
        /// label. Stiffener and plate definitions are resolved first, so by the time shapes and
        /// linear objects are bound, the definitions they point to already hold their own resolved
        /// concrete, reinforcement, cracking and design criteria parts.
        /// </summary>
        public void ResolveDefinitionLabels(bool checkAllPlateDefinitions) {
            foreach (StiffenerDefinitionModel stiffenerDefinition in this.StiffenerDefinitions) {
                this.ResolveDefinitionLabels(stiffenerDefinition, checkAllPlateDefinitions);
            }

            foreach (PlateDefinitionModel plateDefinition in this.PlateDefinitions) {
                this.ResolveDefinitionLabels(plateDefinition, checkAllPlateDefinitions);
            }

            foreach (NodeModel nodeObj in this.Nodes) {
                // Each point load on a node is rebound to the load case found for its LoadCase
                // label, followed by the node's spring and support.
                nodeObj.Assignments.PointLoadsAssignments.ForEach(a => a.SetLoadCaseDefinition(this.Definitions.FindLoadCase(a.LoadCase), checkAllPlateDefinitions));
                nodeObj.Assignments.SetSpringDefinition(this.Definitions.FindSpring(nodeObj.Assignments.SpringLabel), checkAllPlateDefinitions);
                nodeObj.Assignments.SetSupportDefinition(this.Definitions.FindSupport(nodeObj.Assignments.SupportLabel), checkAllPlateDefinitions);
            }

            // Linear and uniform area loads on a shape are rebound to their load cases before the
            // shape's plate definition is set from its PlateLabel.
            foreach (ShapeModel shape in this.Shapes) {
                shape.Assignments.LinearAreaLoads.ForEach(a => a.SetLoadCaseDefinition(this.Definitions.FindLoadCase(a.LoadCase), checkAllPlateDefinitions));
                shape.Assignments.UniformAreaLoads.ForEach(a => a.SetLoadCaseDefinition(this.Definitions.FindLoadCase(a.LoadCase), checkAllPlateDefinitions));
                shape.Assignments.SetPlateDefinition(this.Definitions.FindPlate(shape.Assignments.PlateLabel), checkAllPlateDefinitions);
            }

            foreach (LinearObjectModel linearObject in this.LinearObjects) {
                // Linear objects get their stiffener and support from labels; their uniform line
                // loads use AssignLoadCaseDefinition rather than SetLoadCaseDefinition.
                linearObject.LinearObjectAssignments.SetStiffenerDefinition(this.Definitions.FindStiffener(linearObject.LinearObjectAssignments.StiffenerLabel), checkAllPlateDefinitions);
                linearObject.LinearObjectAssignments.SetSupportDefinition(this.Definitions.FindSupport(linearObject.LinearObjectAssignments.SupportLabel), checkAllPlateDefinitions);
                linearObject.LinearObjectAssignments.UniformLineLoadsAssignments.ForEach(a => a.AssignLoadCaseDefinition(this.Definitions.FindLoadCase(a.LoadCase), checkAllPlateDefinitions));
            }

            // Union yields each combination only once under the type's equality, so a combination
            // present in both lists has its coefficients rebound a single time.
            foreach (LoadCombinationDefinitionModel comb in this.ServiceLoadCombinations.Union(this.UltimateLoadCombinations)) {
                foreach (LoadCaseCoefficientModel loadCase in comb.LoadCaseCoefficients) {
                    loadCase.SetLoadCaseDefinition(
                        this.Definitions.FindLoadCase(loadCase.LoadCase),
                        checkAllPlateDefinitions);
                }
            }
        }

        /// <summary>
        /// Fills the concrete, design criteria and reinforcement slots only where they are null,
        /// using the first item of the matching collection; an empty collection leaves the slot
        /// null. The cracking coefficient slot is left untouched.
        /// </summary>
        public void AssignDefaultPlateDefinitions(PlateDefinitionModel plate) {
            if (plate == null) {
                throw new ArgumentNullException("plate");
            }

            plate.ConcreteDefinition = plate.ConcreteDefinition ?? this.ConcreteDefinitions.FirstOrDefault();
            plate.DesignCriteriaDefinition = plate.DesignCriteriaDefinition ?? this.PlateDesignCriteriaDefinitions.FirstOrDefault();
            plate.ReinforcementDefinition = plate.ReinforcementDefinition ?? this.ReinforcementDefinitions.FirstOrDefault();

        }
        /// <summary>
        /// Plate overload with no null check of its own; ResolvePlateDefinition checks before
        /// calling it. Each part is looked up in the cache by its label and passed to the matching
        /// update method.
        /// </summary>
        public void ResolveDefinitionLabels(PlateDefinitionModel plate, bool checkAllPlateDefinitions) {
            plate.UpdateConcreteDefinition(this.Definitions.FindConcrete(plate.ConcreteLabel), checkAllPlateDefinitions);
            plate.UpdateReinforcementDefinition(this.Definitions.FindReinforcement(plate.ReinforcementLabel), checkAllPlateDefinitions);
            plate.UpdateStiffenerCrackingCoefficientDefinition(
                this.Definitions.FindPlateCrackingCoefficient(
                    plate.CrackingCoefficientsLabel),
                checkAllPlateDefinitions);
            plate.UpdateStiffenerDesignCriteriaDefinition(this.Definitions.FindPlateDesignCriteria(plate.DesignCriteriaLabel), checkAllPlateDefinitions);
        }

        /// <summary>
        /// Labels are resolved before defaults are applied, so the defaults fill only slots that
        /// the lookup left null; the other order would let the lookup overwrite defaults.
        /// </summary>
        public void ResolveStiffenerDefinition(StiffenerDefinitionModel stiffener, bool checkAllPlateDefinitions) {
            if (stiffener == null) {
                throw new ArgumentNullException("stiffener");
            }
            this.ResolveDefinitionLabels(stiffener, checkAllPlateDefinitions);
            this.AssignDefaultStiffenerDefinitions(stiffener);

        }
        /// <summary>
        /// Same order as for stiffeners: resolve the labels first, then fill any remaining null
        /// concrete, design criteria or reinforcement slot from the first available definition.
        /// </summary>
        public void ResolvePlateDefinition(PlateDefinitionModel plate, bool checkAllPlateDefinitions) {
            if (plate == null) {
                throw new ArgumentNullException("plate");
            }
            this.ResolveDefinitionLabels(plate, checkAllPlateDefinitions);
            this.AssignDefaultPlateDefinitions(plate);
        }
        /// <summary>
        /// Stiffener overload; it uses the stiffener-specific finders for the cracking coefficient
        /// and design criteria.
        /// </summary>
        public void ResolveDefinitionLabels(StiffenerDefinitionModel stiffener, bool checkAllPlateDefinitions) {
            stiffener.UpdateConcreteDefinition(this.Definitions.FindConcrete(stiffener.ConcreteLabel), checkAllPlateDefinitions);
            stiffener.UpdateReinforcementDefinition(this.Definitions.FindReinforcement(stiffener.ReinforcementLabel), checkAllPlateDefinitions);
            stiffener.UpdateStiffenerCrackingCoefficientDefinition(this.Definitions.FindStiffenerCrackingCoefficient(stiffener.CrackingCoefficientsLabel), checkAllPlateDefinitions);
            stiffener.UpdateStiffenerDesignCriteriaDefinition(this.Definitions.FindStiffenerDesignCriteria(stiffener.DesignCriteriaLabel), checkAllPlateDefinitions);
        }

        /// <summary>
        /// Concrete and reinforcement are defaulted the same way as for plates, but the stiffener
        /// design criteria get no general default here.
        /// </summary>
        public void AssignDefaultStiffenerDefinitions(StiffenerDefinitionModel stiffener) {
            if (stiffener == null) {
                throw new ArgumentNullException("stiffener");
            }

            stiffener.ConcreteDefinition = stiffener.ConcreteDefinition ?? this.ConcreteDefinitions.FirstOrDefault();
            stiffener.ReinforcementDefinition = stiffener.ReinforcementDefinition ?? this.ReinforcementDefinitions.FirstOrDefault();

            // A Round stiffener whose design criteria are null or have a non-Circular layout is
            // given the first Circular-layout criteria, or null when none exists; other section
            // types keep whatever they hold.
            if (stiffener.SectionType == StiffenerSectionType.Round) {
                if (stiffener.StiffenerDesignCriteriaDefinition?.Layout !=
                    StiffenerReinforcementLayout.Circular) {
                    stiffener.StiffenerDesignCriteriaDefinition = this.StiffenerDesignCriteriaDefinitions.FirstOrDefault(x => x.Layout == StiffenerReinforcementLayout.Circular);
                }
            }
        }

        /// <summary>
        /// Builds a new storage model on every call, with a new list for each collection, by
        /// converting each item through its own conversion method; Shapes are written out as
        /// Plates.
        /// </summary>
        public WallStorageModel ToStorageModel() {
            WallStorageModel model = new WallStorageModel {
                                                              ModelInfo = this.ModelInfo.ToModelInfo(),
                                                              MetricUnits = new WallUnits(this.MetricUnits),
                                                              EnglishUnits = new WallUnits(this.EnglishUnits),
                                                              SolverOptions = new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.SolverOptions(this.SolverOptions),
                                                              DraftingSettings = this.DraftingSettings.ToDraftingSettings(),
                                                              LoadCaseDefinitions = this.LoadCaseDefinitions.Select(
                                                                  x => x.ToDefinition()).ToList(),
                                                              Plates = this.Shapes.Select(x => x.ToPlate()).ToList(),
                                                              Nodes = this.Nodes.Select(x => x.ToNode()).ToList(),
                                                              PlateDefinitions = this.PlateDefinitions.Select(
                                                                  x => x.ToStorageModel()).ToList(),
                                                              StiffenerDefinitions = this.StiffenerDefinitions.Select(
                                                                  x => x.ToStorageModel()).ToList(),
                                                              ConcreteDefinitions = this.ConcreteDefinitions.Select(
                                                                  x => x.ToDefinition()).ToList(),
                                                              ReinforcementDefinitions = this.ReinforcementDefinitions.Select(
                                                                  x => x.ToStorageDefinition()).ToList(),
                                                              PlateCrackingCoefficientDefinitions = this.PlateCrackingCoefficientDefinitions.Select(
                                                                  x => x.ToDefinition()).ToList(),
                                                              StiffenerCrackingCoefficientDefinitions = this.StiffenerCrackingCoefficientDefinitions.Select(
                                                                  x => x.ToStorageModel()).ToList(),
                                                              SupportDefinitions = this.SupportDefinitions.Select(
                                                                  x => x.ToStorageDefinition()).ToList(),
                                                              SpringDefinitions = this.SpringDefinitions.Select(
                                                                  x => x.ToStorageDefinition()).ToList(),
                                                              PlateDesignCriteriaDefinitions = this.PlateDesignCriteriaDefinitions.Select(
                                                                  x => x.ToStorageModel()).ToList(),
                                                              StiffenerDesignCriteriaDefinitions = this.StiffenerDesignCriteriaDefinitions.Select(
                                                                  x => x.ToStorageModel()).ToList(),
                                                              LinearObjects = this.LinearObjects.Select(
                                                                  x => x.ToLinearObject()).ToList(),
                                                              ServiceLoadCombinations = this.ServiceLoadCombinations.Select(
                                                                  x => x.ToDefinition()).ToList(),
                                                              UltimateLoadCombinations = this.UltimateLoadCombinations.Select(
                                                                  x => x.ToDefinition()).ToList(),
                                                              GridLines = this.GridLines.Select(
                                                                  x => x.ToGridLine()).ToList()
                                                          };
            // The assembled storage model, not this model, is passed to
            // ModelHelper.CleanupCoordinates before it is returned.
            ModelHelper.CleanupCoordinates(
                model
            );
            return model;
        }

        /// <summary>
        /// Passes the method CreateWallAssignedDefinitions rather than its result, so a storage
        /// snapshot is built only when the context calls it. Null is passed as the third argument.
        /// </summary>
        public ValidationContext2 CreateReportContext() {
            return new ValidationContext2(
                this.ModelInfo.UnitSystem,
                this.Units,
                null,
                this.ModelInfo.DesignCode,
                this.CreateWallAssignedDefinitions);
        }

        /// <summary>
        /// The new node gets the next free id but is not added to Nodes, so two calls made before
        /// either node is added return the same id.
        /// </summary>
        public NodeModel CreateNode() {
            NodeModel newNode = new NodeModel();
            newNode.Id = this.GetNextNodeId();
            return newNode;
        }

        /// <summary>
        /// Unlike CreateNode, leaves the id at whatever NodeModel's constructor sets.
        /// </summary>
        public NodeModel CreateEmptyNode() {
            return new NodeModel();
        }

        /// <summary>
        /// Returns the highest node id plus one, or 1 when there are no nodes; for example, ids 3
        /// and 7 give 8.
        /// </summary>
        public int GetNextNodeId() {
            int maxId = 0;
            if (this.Nodes.Any()) {
                maxId = this.Nodes.Max(node => node.Id);
            }

            return maxId + 1;
        }

        /// <summary>
        /// Starts from 0, so ids at or below zero never raise the maximum: no linear objects, or
        /// only negative ids, give 1, while ids 2 and 5 give 6.
        /// </summary>
        public int GetNextLinearObjectId() {
            int maxId = 0;
            foreach (LinearObjectModel obj in this.LinearObjects) {
                maxId = Math.Max(obj.LinearObjectAssignments.Id, maxId);
            }

            return maxId + 1;
        }

        /// <summary>
        /// Same max-plus-one rule over the shapes' PlateId values; an empty Shapes list gives 1.
        /// </summary>
        public int GetNextPlateId() {
            int maxId = 0;
            foreach (ShapeModel plate in this.Shapes) {
                maxId = Math.Max(plate.Assignments.PlateId, maxId);
            }

            return maxId + 1;
        }

        /// <summary>
        /// Only shapes with a plate definition count. For example, defined shapes with orders 1, 2
        /// and 5 plus an undefined shape with order 9 give 6.
        /// </summary>
        public int GetNextPlateOrder() {
            int maxId = 0;
            foreach (ShapeModel plate in this.Shapes) {
                if (plate.Assignments.PlateDefinition != null) {
                    maxId = Math.Max(plate.Assignments.Order, maxId);
                }
            }

            return maxId + 1;
        }

        /// <summary>
        /// Lowers each defined shape's order by the number of values in sorting that are smaller
        /// than it. For example, with orders 1 to 5 and sorting {2, 4}, order 3 becomes 2 and order
        /// 5 becomes 3, while order 1 stays 1. The sequence is counted again for each shape, and a
        /// repeated value counts twice.
        /// </summary>
        public void ShiftShapeOrders(IEnumerable<int> sorting) {
            this.Shapes.Where(s => s.Assignments.PlateDefinition != null).ForEach(s => {
                s.Assignments.Order -= sorting.Count(order => order < s.Assignments.Order);
            });
        }

        /// <summary>
        /// Delegate target for CreateReportContext; each call converts the whole model through
        /// ToStorageModel before wrapping it.
        /// </summary>
        private WallAssignedDefinitions CreateWallAssignedDefinitions() {
            return new WallAssignedDefinitions(
                this.ToStorageModel());
        }
    }
}
