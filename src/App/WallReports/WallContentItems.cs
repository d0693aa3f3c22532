/*
 * Builds and holds a tree of report content visibility options for a wall report. The constructor
 * turns the WallDocumentContentOptions entries into T nodes, each with a localized label and a
 * parent, and exposes each node through a property. The service and ultimate result sections also
 * get one child per load combination; their nodes are kept in two dynamic item lists. ApplyOptions
 * asks DynamicItemsChanged whether those children still match a new options tree and, only if they
 * do not, rebuilds them through RebuildDynamicItems, which takes its labels from
 * GetLoadCombinationLabel. Nodes are created top-down, so a parent exists before any child reads
 * it through its property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentNavigation;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using ReportHelpers;
using MeshLoading;
using ReportFramework.WordPdf;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Utils;
using L = MeldaZa.CoreAssets.Localizer.Strings;

namespace App.WallReports
{
    /// <summary>
    /// Generic over the node type. T derives from the class ReportContentVisibilityOption, so it is
    /// a reference type and default(T) is null; the constructor passes that null as the parent of
    /// each top-level section.
    /// </summary>
    internal abstract class WallContentItems<T> : ContentItemsBase<T> where T : ReportContentVisibilityOption
    {
        /// <summary>
        /// Service result nodes whose children are the service load combinations. The constructor
        /// adds five nodes, and within this class only their children are rebuilt afterwards.
        /// </summary>
        private readonly List<T> serviceDynamicItems = new List<T>();
        /// <summary>
        /// Ultimate result nodes, six of them. RebuildDynamicItems pairs this list's order, not the
        /// order in which the nodes were created, with options.UltimateDynamicItems by index.
        /// </summary>
        private readonly List<T> ultimateDynamicItems = new List<T>();
        /// <summary>
        /// Options tree given at construction. ApplyOptions takes its own options argument and
        /// reads this one only for the ultimate count in the model variant.
        /// </summary>
        private readonly WallDocumentContentOptions options;
        /// <summary>
        /// Each field from here on holds the node built from the options entry at the same place in
        /// the tree. The field name traces the path: for example, definitionsGridVertical sits
        /// under definitionsGrid, which sits under definitions.
        /// </summary>
        private readonly T coverContents;
        private readonly T cover;
        private readonly T contents;
        private readonly T project;
        private readonly T projectGeneralInformation;
        private readonly T projectSolverOptions;
        private readonly T definitions;
        private readonly T definitionsGrid;
        private readonly T definitionsGridVertical;
        private readonly T definitionsGridHorizontal;
        private readonly T definitionsObjects;
        private readonly T definitionsObjectsPlates;
        private readonly T definitionsObjectsStiffenerProperties;
        private readonly T definitionsObjectsStiffenerGeometry;
        private readonly T definitionsProperties;
        private readonly T definitionPropertiesConcrete;
        private readonly T definitionsPropertiesReinforcement;
        private readonly T definitionsPropertiesPlateCrackingCoefficients;
        private readonly T definitionsPropertiesPlateDesignCriteria;
        private readonly T definitionsPropertiesStiffenerCrackingCoefficients;
        private readonly T definitionsPropertiesStiffenerDesignCriteria;
        private readonly T definitionsRestraints;
        private readonly T definitionsRestraintsSupports;
        private readonly T definitionsRestraintsSprings;
        private readonly T definitionsLoads;
        private readonly T definitionsLoadsCases;
        private readonly T definitionsLoadsCombinations;
        private readonly T assignments;
        private readonly T assignmentsNodes;
        private readonly T assignmentsPlates;
        private readonly T assignmentsStiffeners;
        private readonly T assignmentsPointLoads;
        private readonly T assignmentsUniformAreaLoads;
        private readonly T assignmentsLinearAreaLoads;
        private readonly T assignmentsUniformLineLoads;
        private readonly T analyticalModel;
        private readonly T analyticalMesh;
        private readonly T analyticalGeometry;
        private readonly T analyticalGeometryPlateElements;
        private readonly T analyticalGeometryStiffenerElements;
        private readonly T analyticalProperties;
        private readonly T analyticalPropertiesPlateElements;
        private readonly T analyticalPropertiesStiffenerElements;
        private readonly T analyticalLoaded;
        private readonly T analyticalLoadedPlate;
        private readonly T analyticalLoadedPlateUniformAreaLoads;
        private readonly T analyticalLoadedPlateLinearAreaLoads;
        private readonly T analyticalLoadedStiffener;
        private readonly T analyticalLoadedStiffenerUniformLineLoads;
        private readonly T results;
        private readonly T resultsSolverMessages;
        private readonly T resultsEnvelope;
        private readonly T resultsEnvelopeNodalDisplacements;
        private readonly T resultsEnvelopePlateFlexureReinforcement;
        private readonly T resultsEnvelopeWallShear;
        private readonly T resultsEnvelopeWallInPlaneShear;
        private readonly T resultsEnvelopeWallOutOfPlaneShear;
        private readonly T resultsEnvelopeStiffenerFlexureReinforcement;
        private readonly T resultsEnvelopeStiffenerShearReinforcement;
        private readonly T resultsEnvelopeStiffenerTorsionReinforcement;
        private readonly T resultsEnvelopeStiffenerReinforcementSummary;
        private readonly T resultsService;
        private readonly T resultsServiceNodalDisplacements;
        private readonly T resultsServiceReactions;
        private readonly T resultsServiceSumOfReactions;
        private readonly T resultsServicePlateInternalForces;
        private readonly T resultsServiceStiffenerInternalForces;
        private readonly T resultsUltimate;
        private readonly T resultsUltimateNodalDisplacements;
        private readonly T resultsUltimateReactions;
        private readonly T resultsUltimateSumOfReactions;
        private readonly T resultsUltimatePlateInternalForces;
        private readonly T resultsUltimateWallCrossSectionalForces;
        private readonly T resultsUltimateStiffenerInternalForces;
        /// <summary>
        /// Stays null unless the variant is ReportVariant.Model.
        /// </summary>
        private readonly T screenshots;
        /// <summary>
        /// Plain flag read and written through SplitLongTables; no code in this class reads it.
        /// </summary>
        private bool splitLongTables;
        /// <summary>
        /// Builds the tree top-down. Each AddOption call takes the matching options entry, a
        /// localized label and a parent, and the parent is read through a property whose field an
        /// earlier line has already set. If a child were moved above its parent, it would receive
        /// the same null parent that the top-level sections pass.
        /// </summary>
        protected WallContentItems(WallDocumentContentOptions options, ReportVariant variant) : base(variant)
        {
            this.options = options;
            // First top-level section, with default(T) as the null parent. Top-level and group
            // nodes pass true as the last argument. Most leaf nodes, such as Cover and Contents,
            // leave it out, but the service and ultimate result nodes pass it as well.
            coverContents = AddOption(options.CoverContents, L.StringCoverAndContents, default(T), true);
            cover = AddOption(options.Cover, L.StringCover, CoverContents);
            contents = AddOption(options.Contents, L.StringContents, CoverContents);
            project = AddOption(options.Project, L.StringProject, default(T), true);
            projectGeneralInformation = AddOption(options.ProjectGeneralInformation, L.StringGeneral_Information, Project);
            projectSolverOptions = AddOption(options.ProjectSolverOptions, L.StringSolverOptions, Project);
            definitions = AddOption(options.Definitions, L.StringDefinitions, default(T), true);
            // A group inside a group: DefinitionsGrid is a child of Definitions and the parent of
            // the two grid axis nodes that follow.
            definitionsGrid = AddOption(options.DefinitionsGrid, L.StringGridLines_CAMEL, Definitions, true);
            definitionsGridVertical = AddOption(options.DefinitionsGridVertical, L.StringXVertical, DefinitionsGrid);
            definitionsGridHorizontal = AddOption(options.DefinitionsGridHorizontal, L.StringYHorizontal, DefinitionsGrid);
            definitionsObjects = AddOption(options.DefinitionsObjects, L.StringObjects, Definitions, true);
            definitionsObjectsPlates = AddOption(options.DefinitionsObjectsPlates, L.StringPlates, DefinitionsObjects);
            definitionsObjectsStiffenerProperties = AddOption(options.DefinitionsObjectsStiffenerProperties, L.StringStiffenerHyphenProperties, DefinitionsObjects);
            definitionsObjectsStiffenerGeometry = AddOption(options.DefinitionsObjectsStiffenerGeometry, L.StringStiffenerHyphenGeometry, DefinitionsObjects);
            definitionsProperties = AddOption(options.DefinitionsProperties, L.StringProperties, Definitions, true);
            definitionPropertiesConcrete = AddOption(options.DefinitionPropertiesConcrete, L.StringConcrete, DefinitionsProperties);
            definitionsPropertiesReinforcement = AddOption(options.DefinitionsPropertiesReinforcement, L.StringReinforcement, DefinitionsProperties);
            definitionsPropertiesPlateCrackingCoefficients = AddOption(options.DefinitionsPropertiesPlateCrackingCoefficients, L.StringPlateCrackingCoefficients_CAMEL, DefinitionsProperties);
            definitionsPropertiesPlateDesignCriteria = AddOption(options.DefinitionsPropertiesPlateDesignCriteria, L.StringPlateDesignCriteria_CAMEL, DefinitionsProperties);
            definitionsPropertiesStiffenerCrackingCoefficients = AddOption(options.DefinitionsPropertiesStiffenerCrackingCoefficients, L.StringStiffenerCrackingCoefficients_CAMEL, DefinitionsProperties);
            definitionsPropertiesStiffenerDesignCriteria = AddOption(options.DefinitionsPropertiesStiffenerDesignCriteria, L.StringStiffenerDesignCriteria_CAMEL, DefinitionsProperties);
            definitionsRestraints = AddOption(options.DefinitionsRestraints, L.StringRestraints, Definitions, true);
            definitionsRestraintsSupports = AddOption(options.DefinitionsRestraintsSupports, L.StringSupports, DefinitionsRestraints);
            definitionsRestraintsSprings = AddOption(options.DefinitionsRestraintsSprings, L.StringSprings, DefinitionsRestraints);
            definitionsLoads = AddOption(options.DefinitionsLoads, L.StringLoadCaseCombo, Definitions, true);
            definitionsLoadsCases = AddOption(options.DefinitionsLoadsCases, L.StringLoadCases_CAMEL, DefinitionsLoads);
            definitionsLoadsCombinations = AddOption(options.DefinitionsLoadsCombinations, L.StringLoadCombinations_CAMEL, DefinitionsLoads);
            assignments = AddOption(options.Assignments, L.StringAssignments, default(T), true);
            assignmentsNodes = AddOption(options.AssignmentsNodes, L.StringNodes, Assignments);
            assignmentsPlates = AddOption(options.AssignmentsPlates, L.StringPlates, Assignments);
            assignmentsStiffeners = AddOption(options.AssignmentsStiffeners, L.StringStiffeners, Assignments);
            assignmentsPointLoads = AddOption(options.AssignmentsPointLoads, L.StringPointLoads_CAMEL, Assignments);
            assignmentsUniformAreaLoads = AddOption(options.AssignmentsUniformAreaLoads, L.StringUniformAreaLoads_CAMEL, Assignments);
            assignmentsLinearAreaLoads = AddOption(options.AssignmentsLinearAreaLoads, L.StringLinearAreaLoads_CAMEL, Assignments);
            // The options entry is named AssignmentsUnfiormLineLoads; the matching property keeps
            // that name while the field is named assignmentsUniformLineLoads.
            assignmentsUniformLineLoads = AddOption(options.AssignmentsUnfiormLineLoads, L.StringUniformLineLoads_CAMEL, Assignments);
            analyticalModel = AddOption(options.AnalyticalModel, L.StringAnalyticalModel_CAMEL, default(T), true);
            analyticalMesh = AddOption(options.AnalyticalMesh, L.StringMesh, AnalyticalModel);
            // Parent of the two geometry element nodes that follow, which read it back through the
            // AnalyticaGeometry property.
            analyticalGeometry = AddOption(options.AnalyticaGeometry, L.StringElementGeometry_CAMEL, AnalyticalModel, true);
            analyticalGeometryPlateElements = AddOption(options.AnalyticalGeometryPlateElements, L.StringPlateElements_CAMEL, AnalyticaGeometry);
            analyticalGeometryStiffenerElements = AddOption(options.AnalyticalGeometryStiffenerElements, L.StringStiffenerElements_CAMEL, AnalyticaGeometry);
            analyticalProperties = AddOption(options.AnalyticalProperties, L.StringElementProperties, AnalyticalModel, true);
            analyticalPropertiesPlateElements = AddOption(options.AnalyticalPropertiesPlateElements, L.StringPlateElements_CAMEL, AnalyticalProperties);
            analyticalPropertiesStiffenerElements = AddOption(options.AnalyticalPropertiesStiffenerElements, L.StringStiffenerElements_CAMEL, AnalyticalProperties);
            analyticalLoaded = AddOption(options.AnalyticalLoaded, L.StringLoadedElements, AnalyticalModel, true);
            // Three levels deep: AnalyticalModel, then AnalyticalLoaded, then this plate group,
            // which holds the uniform and linear area load nodes.
            analyticalLoadedPlate = AddOption(options.AnalyticalLoadedPlate, L.StringPlateElements_CAMEL, AnalyticalLoaded, true);
            analyticalLoadedPlateUniformAreaLoads = AddOption(options.AnalyticalLoadedPlateUniformAreaLoads, L.StringUniformAreaLoads_CAMEL, AnalyticalLoadedPlate);
            analyticalLoadedPlateLinearAreaLoads = AddOption(options.AnalyticalLoadedPlateLinearAreaLoads, L.StringLinearAreaLoads_CAMEL, AnalyticalLoadedPlate);
            // Read back on the next line through the AnalyticalLoadedStiff property to parent the
            // uniform line load node.
            analyticalLoadedStiffener = AddOption(options.AnalyticalLoadedStiff, L.StringStiffenerElements_CAMEL, AnalyticalLoaded, true);
            analyticalLoadedStiffenerUniformLineLoads = AddOption(options.AnalyticalLoadedStiffenerUnfiormLineLoads, L.StringUniformLineLoads_CAMEL, AnalyticalLoadedStiff);
            results = AddOption(options.Results, L.StringResults, default(T), true);
            resultsSolverMessages = AddOption(options.ResultsSolverMessages, L.StringSolverMessages, Results);
            resultsEnvelope = AddOption(options.ResultsEnvelope, L.StringEnvelope, Results, true);
            // Labelled with the service displacements string even though it sits under the
            // envelope section.
            resultsEnvelopeNodalDisplacements = AddOption(options.ResultsEnvelopeNodalDisplacements, L.StringServiceDisplacements, ResultsEnvelope);
            resultsEnvelopePlateFlexureReinforcement = AddOption(options.ResultsEnvelopePlateFlexureReinforcement, L.StringPlateFlexureReinforcement_CAMEL, ResultsEnvelope);
            // Group under ResultsEnvelope that holds the in-plane and out-of-plane shear nodes.
            resultsEnvelopeWallShear = AddOption(options.ResultsEnvelopeWallShear, L.StringWallConcreteShearStrength_CAMEL, ResultsEnvelope, true);
            resultsEnvelopeWallInPlaneShear = AddOption(options.ResultsEnvelopeWallInPlaneShear, L.StringInPlaneShear_CAMEl, ResultsEnvelopeWallShear);
            resultsEnvelopeWallOutOfPlaneShear = AddOption(options.ResultsEnvelopeWallOutOfPlaneShear, L.StringOutOfPlaneShear_CAMEL, ResultsEnvelopeWallShear);
            resultsEnvelopeStiffenerFlexureReinforcement = AddOption(options.ResultsEnvelopeStiffenerFlexureReinforcement, L.StringStiffenerFlexureReinforcement_CAMEL, ResultsEnvelope);
            resultsEnvelopeStiffenerShearReinforcement = AddOption(options.ResultsEnvelopeStiffenerShearReinforcement, L.StringStiffenerShearReinforcement_CAMEL, ResultsEnvelope);
            resultsEnvelopeStiffenerTorsionReinforcement = AddOption(options.ResultsEnvelopeStiffenerTorsionReinforcement, L.StringStiffenerTorsionReinforcement_CAMEL, ResultsEnvelope);
            resultsEnvelopeStiffenerReinforcementSummary = AddOption(options.ResultsEnvelopeStiffenerReinforcementSummary, L.StringStiffenerReinforcementSummary_CAMEL, ResultsEnvelope);
            // Service group. Each of its five result children passes true and later receives one
            // child per service load combination.
            resultsService = AddOption(options.ResultsService, L.StringService, Results, true);
            resultsServiceNodalDisplacements = AddOption(options.ResultsServiceNodalDisplacements, L.StringNodalDisplacements, ResultsService, true);
            resultsServiceReactions = AddOption(options.ResultsServiceReactions, L.StringReactions, ResultsService, true);
            resultsServiceSumOfReactions = AddOption(options.ResultsServiceSumOfReactions, L.StringSumOfReactions, ResultsService, true);
            resultsServicePlateInternalForces = AddOption(options.ResultsServicePlateInternalForces, L.StringPlateInternalForces_CAMEL, ResultsService, true);
            resultsServiceStiffenerInternalForces = AddOption(options.ResultsServiceStiffenerInternalForces, L.StringStiffenerInternalForces_CAMEL, ResultsService, true);
            // Ultimate group. It mirrors the service group and adds a wall cross-sectional forces
            // node as a sixth child.
            resultsUltimate = AddOption(options.ResultsUltimate, L.StringUltimate, Results, true);
            resultsUltimateNodalDisplacements = AddOption(options.ResultsUltimateNodalDisplacements, L.StringNodalDisplacements, ResultsUltimate, true);
            resultsUltimateReactions = AddOption(options.ResultsUltimateReactions, L.StringReactions, ResultsUltimate, true);
            resultsUltimateSumOfReactions = AddOption(options.ResultsUltimateSumOfReactions, L.StringSumOfReactions, ResultsUltimate, true);
            resultsUltimatePlateInternalForces = AddOption(options.ResultsUltimatePlateInternalForces, L.StringPlateInternalForces_CAMEL, ResultsUltimate, true);
            resultsUltimateStiffenerInternalForces = AddOption(options.ResultsUltimateStiffenerInternalForces, L.StringStiffenerInternalForces_CAMEL, ResultsUltimate, true);
            // Created after the stiffener node, but placed before it in UltimateDynamicItems
            // below.
            resultsUltimateWallCrossSectionalForces = AddOption(options.ResultsUltimateWallCrossSectionalForces, L.StringWallCrossSectionalForces_CAMEL, ResultsUltimate, true);
            // Only the model variant gets a screenshots section; for any other variant the field
            // keeps its null default.
            if (variant == ReportVariant.Model)
            {
                screenshots = AddOption(options.Screenshoots, L.StringScreenshots, default(T), true);
            }

            // Registers the five service result nodes. Position n in this list is paired with
            // position n of options.ServiceDynamicItems when the children are rebuilt.
            ListExtensions.AddRange<T>(ServiceDynamicItems, ResultsServiceNodalDisplacements, ResultsServiceReactions, 
                ResultsServiceSumOfReactions, ResultsServicePlateInternalForces, ResultsServiceStiffenerInternalForces);
            // Order here: nodal displacements, reactions, sum of reactions, plate internal forces,
            // wall cross-sectional forces, stiffener internal forces. options.UltimateDynamicItems
            // has to list its entries in the same order for the index pairing to line up.
            ListExtensions.AddRange<T>(UltimateDynamicItems, ResultsUltimateNodalDisplacements, ResultsUltimateReactions, 
                ResultsUltimateSumOfReactions, ResultsUltimatePlateInternalForces, ResultsUltimateWallCrossSectionalForces, 
                ResultsUltimateStiffenerInternalForces);
        }
        /// <summary>
        /// Returns the tree given at construction, not the one last passed to ApplyOptions.
        /// </summary>
        public WallDocumentContentOptions Options => options;

        /// <summary>
        /// Returns the list instance itself, so callers see the same nodes whose children
        /// RebuildDynamicItems replaces.
        /// </summary>
        public List<T> ServiceDynamicItems => serviceDynamicItems;

        public List<T> UltimateDynamicItems => ultimateDynamicItems;

        public T CoverContents => coverContents;

        public T Cover => cover;

        public T Contents => contents;

        public T Project => project;

        public T ProjectGeneralInformation => projectGeneralInformation;

        public T ProjectSolverOptions => projectSolverOptions;

        public T Definitions => definitions;

        public T DefinitionsGrid => definitionsGrid;

        public T DefinitionsGridVertical => definitionsGridVertical;

        public T DefinitionsGridHorizontal => definitionsGridHorizontal;

        public T DefinitionsObjects => definitionsObjects;

        public T DefinitionsObjectsPlates => definitionsObjectsPlates;

        public T DefinitionsObjectsStiffenerProperties => definitionsObjectsStiffenerProperties;

        public T DefinitionsObjectsStiffenerGeometry => definitionsObjectsStiffenerGeometry;

        public T DefinitionsProperties => definitionsProperties;

        public T DefinitionPropertiesConcrete => definitionPropertiesConcrete;

        public T DefinitionsPropertiesReinforcement => definitionsPropertiesReinforcement;

        public T DefinitionsPropertiesPlateCrackingCoefficients => definitionsPropertiesPlateCrackingCoefficients;

        public T DefinitionsPropertiesPlateDesignCriteria => definitionsPropertiesPlateDesignCriteria;

        public T DefinitionsPropertiesStiffenerCrackingCoefficients => definitionsPropertiesStiffenerCrackingCoefficients;

        public T DefinitionsPropertiesStiffenerDesignCriteria => definitionsPropertiesStiffenerDesignCriteria;

        public T DefinitionsRestraints => definitionsRestraints;

        public T DefinitionsRestraintsSupports => definitionsRestraintsSupports;

        public T DefinitionsRestraintsSprings => definitionsRestraintsSprings;

        public T DefinitionsLoads => definitionsLoads;

        public T DefinitionsLoadsCases => definitionsLoadsCases;

        public T DefinitionsLoadsCombinations => definitionsLoadsCombinations;

        public T Assignments => assignments;

        public T AssignmentsNodes => assignmentsNodes;

        public T AssignmentsPlates => assignmentsPlates;

        public T AssignmentsStiffeners => assignmentsStiffeners;

        public T AssignmentsPointLoads => assignmentsPointLoads;

        public T AssignmentsUniformAreaLoads => assignmentsUniformAreaLoads;

        public T AssignmentsLinearAreaLoads => assignmentsLinearAreaLoads;

        /// <summary>
        /// Returns the uniform line load assignments node under this name.
        /// </summary>
        public T AssignmentsUnfiormLineLoads => assignmentsUniformLineLoads;

        public T AnalyticalModel => analyticalModel;

        public T AnalyticalMesh => analyticalMesh;

        /// <summary>
        /// Returns the element geometry group; the constructor reads it to parent the plate and
        /// stiffener geometry nodes.
        /// </summary>
        public T AnalyticaGeometry => analyticalGeometry;

        public T AnalyticalGeometryPlateElements => analyticalGeometryPlateElements;

        public T AnalyticalGeometryStiffenerElements => analyticalGeometryStiffenerElements;

        public T AnalyticalProperties => analyticalProperties;

        public T AnalyticalPropertiesPlateElements => analyticalPropertiesPlateElements;

        public T AnalyticalPropertiesStiffenerElements => analyticalPropertiesStiffenerElements;

        public T AnalyticalLoaded => analyticalLoaded;

        public T AnalyticalLoadedPlate => analyticalLoadedPlate;

        public T AnalyticalLoadedPlateUniformAreaLoads => analyticalLoadedPlateUniformAreaLoads;

        public T AnalyticalLoadedPlateLinearAreaLoads => analyticalLoadedPlateLinearAreaLoads;

        /// <summary>
        /// Returns the loaded stiffener elements group; the constructor reads it to parent the
        /// uniform line load node.
        /// </summary>
        public T AnalyticalLoadedStiff => analyticalLoadedStiffener;

        public T AnalyticalLoadedStiffenerUnfiormLineLoads => analyticalLoadedStiffenerUniformLineLoads;

        public T Results => results;

        public T ResultsSolverMessages => resultsSolverMessages;

        public T ResultsEnvelope => resultsEnvelope;

        public T ResultsEnvelopeNodalDisplacements => resultsEnvelopeNodalDisplacements;

        /// <summary>
        /// Returns the envelope plate flexure reinforcement node.
        /// </summary>
        public T ResultsEnvelopeNodaPlateFlexureReinforcement => resultsEnvelopePlateFlexureReinforcement;

        public T ResultsEnvelopeWallShear => resultsEnvelopeWallShear;

        public T ResultsEnvelopeWallInPlaneShear => resultsEnvelopeWallInPlaneShear;

        public T ResultsEnvelopeWallOutOfPlaneShear => resultsEnvelopeWallOutOfPlaneShear;

        public T ResultsEnvelopeStiffenerFlexureReinforcement => resultsEnvelopeStiffenerFlexureReinforcement;

        public T ResultsEnvelopeStiffenerShearReinforcement => resultsEnvelopeStiffenerShearReinforcement;

        public T ResultsEnvelopeStiffenerTorsionReinforcement => resultsEnvelopeStiffenerTorsionReinforcement;

        public T ResultsEnvelopeStiffenerReinforcementSummary => resultsEnvelopeStiffenerReinforcementSummary;

        public T ResultsService => resultsService;

        public T ResultsServiceNodalDisplacements => resultsServiceNodalDisplacements;

        public T ResultsServiceReactions => resultsServiceReactions;

        public T ResultsServiceSumOfReactions => resultsServiceSumOfReactions;

        public T ResultsServicePlateInternalForces => resultsServicePlateInternalForces;

        public T ResultsServiceStiffenerInternalForces => resultsServiceStiffenerInternalForces;

        public T ResultsUltimate => resultsUltimate;

        public T ResultsUltimateNodalDisplacements => resultsUltimateNodalDisplacements;

        public T ResultsUltimateReactions => resultsUltimateReactions;

        public T ResultsUltimateSumOfReactions => resultsUltimateSumOfReactions;

        public T ResultsUltimatePlateInternalForces => resultsUltimatePlateInternalForces;

        public T ResultsUltimateWallCrossSectionalForces => resultsUltimateWallCrossSectionalForces;

        public T ResultsUltimateStiffenerInternalForces => resultsUltimateStiffenerInternalForces;

        /// <summary>
        /// Null for every variant other than ReportVariant.Model, so callers need to check it
        /// before use.
        /// </summary>
        public T Screenshoots => screenshots;

        public bool SplitLongTables
        {
            get => splitLongTables;
            set => splitLongTables = value;
        }

        /// <summary>
        /// Brings the per-combination children in line with a new options tree. It returns false
        /// and changes nothing when both lists already match. Otherwise it rebuilds both lists and
        /// returns true, so a caller can use the result to decide whether to refresh. Example: if
        /// NodesMatchOptions reports a mismatch for the service list only, the ultimate list is
        /// still rebuilt, because both rebuild calls below run whenever this check passes.
        /// </summary>
        public bool ApplyOptions(WallReportingModel model, WallDocumentContentOptions options)
        {
            // Returns before any children are cleared, so nothing is touched when both lists
            // match.
            if (!DynamicItemsChanged(model, options))
                return false;

            // Service first, then ultimate. Each call pairs options entries with nodes by index
            // and labels the new children from the model's combinations of that kind.
            RebuildDynamicItems(model, ServiceDynamicItems, options.ServiceDynamicItems, LoadCombinationKind.Service);
            RebuildDynamicItems(model, UltimateDynamicItems, options.UltimateDynamicItems, LoadCombinationKind.Ultimate);

            // Runs only in the model variant. The count passed is the number of children under the
            // nodal displacements option. The service count comes from the options argument, and
            // the ultimate count from the Options property set at construction.
            if (Type == ReportVariant.Model)
            {
                EnableIfAnyCombination(options.ResultsServiceNodalDisplacements.Children.Count, ServiceDynamicItems);
                EnableIfAnyCombination(Options.ResultsUltimateNodalDisplacements.Children.Count, UltimateDynamicItems);
            }

            return true;
        }

        /// <summary>
        /// Looks up the combination at index in the service list when kind is Service, and in the
        /// ultimate list for any other kind, then shortens its label with
        /// TruncationExtensions.Truncate. Example: kind Ultimate with index 2 reads the third
        /// ultimate combination. The index is used directly with no range check, so it must lie
        /// within that list.
        /// </summary>
        public string GetLoadCombinationLabel(WallReportingModel model, LoadCombinationKind kind, int index)
        {
            var foo = (kind == LoadCombinationKind.Service) ? model.Input.ServiceLoadCombinations : model.Input.UltimateLoadCombinations;
            var bar = TruncationExtensions.Truncate((foo[index]).Label);

            return bar;
        }

        /// <summary>
        /// Returns true as soon as one list disagrees with its options. The service list is checked
        /// first, and the ultimate check is skipped if the service list already differs. The lambda
        /// supplies the label for a given index, using the same lookup RebuildDynamicItems uses
        /// when it builds the children.
        /// </summary>
        private bool DynamicItemsChanged(WallReportingModel model, WallDocumentContentOptions options)
        {
            // OfType turns List<T> into a list of the base type, which the helper takes because
            // List<T> cannot be passed where a list of the base class is expected. OfType would
            // also drop any null entries.
            if (!ReportOptionsHelper.NodesMatchOptions(options.ServiceDynamicItems, ServiceDynamicItems.OfType<ReportContentVisibilityOption>().ToList(), index => GetLoadCombinationLabel(model, LoadCombinationKind.Service, index)))
                return true;

            if (!ReportOptionsHelper.NodesMatchOptions(options.UltimateDynamicItems, UltimateDynamicItems.OfType<ReportContentVisibilityOption>().ToList(), index => GetLoadCombinationLabel(model, LoadCombinationKind.Ultimate, index)))
                return true;

            return false;
        }

        /// <summary>
        /// Rebuilds the children of each dynamic node. Node n is paired with sourceOptions[n],
        /// cleared, and refilled with one child per child of that option. sourceOptions must not
        /// have more entries than items, or items[n] throws. Example: three children under the
        /// service reactions option leave the reactions node with three children labelled from
        /// service combinations 0, 1 and 2.
        /// </summary>
        private void RebuildDynamicItems(WallReportingModel model, IList<T> items, List<Option> sourceOptions, LoadCombinationKind kind)
        {
            for (int n = 0; n < sourceOptions.Count; n++)
            {
                Option o = sourceOptions[n];
                // Pairing is purely positional, so the order of items must match the order of
                // sourceOptions.
                T p = items[n];
                // The old children are cleared first; notifications are then suspended around the
                // additions and resumed after them.
                p.Children.Clear();
                p.Children.SuspendNotifications();
                for (int q = 0; q < o.Children.Count; q++)
                {
                    // Child q takes the label of combination q of the same kind, so the label
                    // depends only on position. o.Children.Count must not exceed the number of
                    // combinations of that kind.
                    string quickWatch = GetLoadCombinationLabel(model, kind, q);

                    // Adds the new node under p with the option child as its source, the same
                    // AddOption call the constructor uses.
                    AddOption(o.Children[q], quickWatch, p);
                }
                // Resumed once per node, after all of that node's children have been added.
                p.Children.ResumeNotifications();
            }
        }
    }
}
