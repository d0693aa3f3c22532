/*
 * Builds the wall analysis tabular report. BuildReport walks a fixed outline covering project
 * data, definitions, assignments, the analytical model and results. For each entry it either
 * writes a heading and a table through the base report, or skips the entry when its option is
 * disabled. Alongside the document it keeps a separate flat list of headings, each tagged with its
 * option and filled in the same order as the outline. Plain tables go through AddTable, while
 * service and ultimate result tables are expanded by AddLoadCombinationTables into one table per
 * load combination, each mapped to an analysis case index.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tabular;

using System;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words;
using GridLineTables;
using LoadCaseTables;
using MeshLoading;
using NodeSupportTables;
using ProjectInfoTables;
using ReportGeneration;
using ReportTables;
using SolverMessageTables;
using SpringSupportTables;
using StiffenerReporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.ElementGeometry;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.ElementProperties;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.LoadedElements.PlateElements;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.LoadedElements.StiffenerElements;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Definitions.Objects;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Definitions.Properties;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Results.Envelope;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Results.Envelope.WallConcreteShearStrength;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text;
using MeldaZa.CoreAssets.Localizer;
using TextReportInternals;
using WallForceTables;
using WallReport.Tables;
using WallReportTables;
using WallTables;

/// <summary>
/// Holds the options tree and the model that the report is built from. AllHeaders stays empty until
/// BuildReport runs, and the list is never cleared, so each run appends to the same list.
/// </summary>
public sealed class WallTabularReportDefinition : ReportDefinitionBase
{
    /// <summary>
    /// When true, load-combination headings are shortened with WallTableBase.TruncateWideText. This
    /// happens only on the path where the parent option is enabled; entries recorded for a disabled
    /// parent keep their full labels.
    /// </summary>
    private readonly bool _trimLoadCombinationLabels;
    private readonly WallDocumentContentOptions _options;
    private readonly WallReportingModel _model;

    /// <summary>
    /// Creates the ReportHeading objects kept in AllHeaders; these are separate from the headings
    /// the base class creates for the document itself.
    /// </summary>
    private readonly SectionHeaderHandler _sectionHeaderHandler = new();
    /// <summary>
    /// Outline of the headings offered to the report, in call order, including those of disabled
    /// tables and sections; the one exception is described in AddLoadCombinationTables.
    /// </summary>
    private readonly List<ReportHeading> _allHeaders = [];

    /// <summary>
    /// A null options or model throws ArgumentNullException at once, so later members use them
    /// without checks; the trim flag defaults to false, which leaves labels at full length.
    /// </summary>
    public WallTabularReportDefinition(WallDocumentContentOptions options, WallReportingModel model, bool trimLoadCombinationLabels = false)
    {
        _trimLoadCombinationLabels = trimLoadCombinationLabels;
        _options = options ?? throw new ArgumentNullException(nameof(options));
        _model = model ?? throw new ArgumentNullException(nameof(model));
    }

    /// <summary>
    /// Never null after construction because the constructor rejects null; the null-forgiving
    /// operators change nothing at run time.
    /// </summary>
    public WallDocumentContentOptions Options => _options!;
    public WallReportingModel Model => _model!;
    /// <summary>
    /// Returns the live list rather than a copy, so callers see entries appended by later
    /// BuildReport runs and can also change the list.
    /// </summary>
    public List<ReportHeading> AllHeaders => _allHeaders!;

    /// <summary>
    /// Call order here is both the document order and the order of AllHeaders. Heading levels 1 to
    /// 4 express nesting, so a new entry must follow its parent section header and use a level one
    /// deeper than that header.
    /// </summary>
    protected override void BuildReport()
    {
        // Project
        this.AddSectionHeader(this.Options.Project, StyleIdentifier.Heading1, Strings.StringProject);
        // Each AddTable pairs an option with a heading text and a newly built table. The table is
        // constructed even when the option is disabled, because the argument is evaluated before
        // AddTable checks IsEnabled.
        this.AddTable(this.Options.ProjectGeneralInformation, StyleIdentifier.Heading2, Strings.StringGeneral_Information, new ProjectInfoTable(this.Model));
        this.AddTable(this.Options.ProjectSolverOptions, StyleIdentifier.Heading2, Strings.StringSolverOptions, new AnalysisOptionsTable(this.Model));

        // Definitions
        this.AddSectionHeader(this.Options.Definitions, StyleIdentifier.Heading1, Strings.StringDefinitions);
        this.AddSectionHeader(this.Options.DefinitionsGrid, StyleIdentifier.Heading2, Strings.StringGridLines_CAMEL);
        // The boolean is false under the Vertical heading and true under Horizontal, so one table
        // class serves both grid directions.
        this.AddTable(this.Options.DefinitionsGridVertical, StyleIdentifier.Heading3, Strings.StringVertical, new GridLineTable(this.Model, false));
        this.AddTable(this.Options.DefinitionsGridHorizontal, StyleIdentifier.Heading3, Strings.StringHorizontal, new GridLineTable(this.Model, true));
        this.AddSectionHeader(this.Options.DefinitionsObjects, StyleIdentifier.Heading2, Strings.StringObjects);
        this.AddTable(this.Options.DefinitionsObjectsPlates, StyleIdentifier.Heading3, Strings.StringPlates, new PlateTable(this.Model));
        this.AddTable(this.Options.DefinitionsObjectsStiffenerProperties, StyleIdentifier.Heading3, Strings.StringStiffenerHyphenProperties, new StiffenerTable(this.Model));
        this.AddTable(this.Options.DefinitionsObjectsStiffenerGeometry, StyleIdentifier.Heading3, Strings.StringStiffenerHyphenGeometry, new StiffenerGeometryTable(this.Model));
        this.AddSectionHeader(this.Options.DefinitionsProperties, StyleIdentifier.Heading2, Strings.StringProperties);
        this.AddTable(this.Options.DefinitionPropertiesConcrete, StyleIdentifier.Heading3, Strings.StringConcrete, new ConcreteDefinitionsTable(this.Model));
        this.AddTable(this.Options.DefinitionsPropertiesReinforcement, StyleIdentifier.Heading3, Strings.StringReinforcement, new ReinforcementTable(this.Model, 1));
        this.AddTable(this.Options.DefinitionsPropertiesPlateCrackingCoefficients, StyleIdentifier.Heading3, Strings.StringPlateCrackingCoefficients_CAMEL, new PlateCrackingCoefficientsTable(this.Model));
        this.AddTable(this.Options.DefinitionsPropertiesPlateDesignCriteria, StyleIdentifier.Heading3, Strings.StringPlateDesignCriteria_CAMEL, new PlateDesignCriteriaTable(this.Model));
        this.AddTable(this.Options.DefinitionsPropertiesStiffenerCrackingCoefficients, StyleIdentifier.Heading3, Strings.StringStiffenerCrackingCoefficients_CAMEL, new StiffenerCrackingCoefficientsTable(this.Model, 1));
        this.AddTable(this.Options.DefinitionsPropertiesStiffenerDesignCriteria, StyleIdentifier.Heading3, Strings.StringStiffenerDesignCriteria_CAMEL, new StiffenerDesignCriteriaTable(this.Model));
        this.AddSectionHeader(this.Options.DefinitionsRestraints, StyleIdentifier.Heading2, Strings.StringRestraints);
        this.AddTable(this.Options.DefinitionsRestraintsSupports, StyleIdentifier.Heading3, Strings.StringSupports, new SupportTable(this.Model));
        this.AddTable(this.Options.DefinitionsRestraintsSprings, StyleIdentifier.Heading3, Strings.StringSprings, new SpringTable(this.Model));
        this.AddSectionHeader(this.Options.DefinitionsLoads, StyleIdentifier.Heading2, Strings.StringLoadCaseCombo);
        this.AddTable(this.Options.DefinitionsLoadsCases, StyleIdentifier.Heading3, Strings.StringLoadCases_CAMEL, new LoadCaseTable(this.Model));
        this.AddTable(this.Options.DefinitionsLoadsCombinations, StyleIdentifier.Heading3, Strings.StringLoadCombinations, new LoadCombinationTable(this.Model, false, null));

        // Assignments
        this.AddSectionHeader(this.Options.Assignments, StyleIdentifier.Heading1, Strings.StringAssignments);
        this.AddTable(this.Options.AssignmentsNodes, StyleIdentifier.Heading2, Strings.StringNodes, new NodeSupportTable(this.Model));
        this.AddTable(this.Options.AssignmentsPlates, StyleIdentifier.Heading2, Strings.StringPlates, new AssignmentsPlatesTable(this.Model));
        this.AddTable(this.Options.AssignmentsStiffeners, StyleIdentifier.Heading2, Strings.StringStiffeners, new AssignmentsStiffenersTable(this.Model));
        this.AddTable(this.Options.AssignmentsPointLoads, StyleIdentifier.Heading2, Strings.StringPointLoads_CAMEL, new PointLoadsTable(this.Model));
        this.AddTable(this.Options.AssignmentsUniformAreaLoads, StyleIdentifier.Heading2, Strings.StringUniformAreaLoads_CAMEL, new UniformAreaLoadsTable(this.Model));
        this.AddTable(this.Options.AssignmentsLinearAreaLoads, StyleIdentifier.Heading2, Strings.StringLinearAreaLoads_CAMEL, new LinearAreaLoadsTable(this.Model));
        this.AddTable(this.Options.AssignmentsUnfiormLineLoads, StyleIdentifier.Heading2, Strings.StringUniformLineLoads_CAMEL, new UniformLineLoadsTable(this.Model));

        // Analytical Model
        this.AddSectionHeader(this.Options.AnalyticalModel, StyleIdentifier.Heading1, Strings.StringAnalyticalModel_CAMEL);
        this.AddTable(this.Options.AnalyticalMesh, StyleIdentifier.Heading2, Strings.StringMesh, new MeshSettingsTable(this.Model));
        this.AddSectionHeader(this.Options.AnalyticaGeometry, StyleIdentifier.Heading2, Strings.StringElementGeometry_CAMEL);
        this.AddTable(this.Options.AnalyticalGeometryPlateElements, StyleIdentifier.Heading3, Strings.StringPlateElements_CAMEL, new PlateElementsTable(this.Model));
        this.AddTable(this.Options.AnalyticalGeometryStiffenerElements, StyleIdentifier.Heading3, Strings.StringStiffenerElements_CAMEL, new StiffenerElementsTable(this.Model));
        this.AddSectionHeader(this.Options.AnalyticalProperties, StyleIdentifier.Heading2, Strings.StringElementProperties);
        this.AddTable(this.Options.AnalyticalPropertiesPlateElements, StyleIdentifier.Heading3, Strings.StringPlateElements_CAMEL, new PropertiesPlateElementsTable(this.Model));
        this.AddTable(this.Options.AnalyticalPropertiesStiffenerElements, StyleIdentifier.Heading3, Strings.StringStiffenerElements_CAMEL, new PropertiesStiffenerElementsTable(this.Model));
        this.AddSectionHeader(this.Options.AnalyticalLoaded, StyleIdentifier.Heading2, Strings.StringLoadedElements);
        this.AddSectionHeader(this.Options.AnalyticalLoadedPlate, StyleIdentifier.Heading3, Strings.StringPlateElements_CAMEL);
        this.AddTable(this.Options.AnalyticalLoadedPlateUniformAreaLoads, StyleIdentifier.Heading4, Strings.StringUniformAreaLoads_CAMEL, new LoadedUniformAreaLoadsTable(this.Model));
        this.AddTable(this.Options.AnalyticalLoadedPlateLinearAreaLoads, StyleIdentifier.Heading4, Strings.StringLinearAreaLoads_CAMEL, new LoadedLinearAreaLoadsTable(this.Model));
        this.AddSectionHeader(this.Options.AnalyticalLoadedStiff, StyleIdentifier.Heading3, Strings.StringStiffenerElements_CAMEL);
        this.AddTable(this.Options.AnalyticalLoadedStiffenerUnfiormLineLoads, StyleIdentifier.Heading4, Strings.StringUniformLineLoads_CAMEL, new LoadedUniformLineLoadsTable(this.Model));

        // Results
        this.AddSectionHeader(this.Options.Results, StyleIdentifier.Heading1, Strings.StringResults);
        this.AddTable(this.Options.ResultsSolverMessages, StyleIdentifier.Heading2, Strings.StringSolverMessages, new SolverMessagesTable(this.Model));
        this.AddSectionHeader(this.Options.ResultsEnvelope, StyleIdentifier.Heading2, Strings.StringEnvelope);
        // Two classes named NodeDisplacementTable are in scope, one from WallReport.Tables and one
        // from WallForceTables, so both are written with their namespace. This one takes only the
        // model, unlike the per-combination version used below.
        this.AddTable(this.Options.ResultsEnvelopeNodalDisplacements, StyleIdentifier.Heading3, Strings.StringServiceDisplacements, new WallReport.Tables.NodeDisplacementTable(this.Model));
        this.AddTable(this.Options.ResultsEnvelopePlateFlexureReinforcement, StyleIdentifier.Heading3, Strings.StringPlateFlexureReinforcement_CAMEL, new PlateFlexureReinforcementTable(this.Model));
        this.AddSectionHeader(this.Options.ResultsEnvelopeWallShear, StyleIdentifier.Heading3, Strings.StringWallConcreteShearStrength_CAMEL);
        this.AddTable(this.Options.ResultsEnvelopeWallInPlaneShear, StyleIdentifier.Heading4, Strings.StringInPlaneShear_CAMEl, new InPlaneShearTable(this.Model));
        this.AddTable(this.Options.ResultsEnvelopeWallOutOfPlaneShear, StyleIdentifier.Heading4, Strings.StringOutOfPlaneShear_CAMEL, new OutOfPlaneShearTable(this.Model));
        this.AddTable(this.Options.ResultsEnvelopeStiffenerFlexureReinforcement, StyleIdentifier.Heading3, Strings.StringStiffenerFlexureReinforcement_CAMEL, new FlexureReinforcementTable(this.Model));
        this.AddTable(this.Options.ResultsEnvelopeStiffenerShearReinforcement, StyleIdentifier.Heading3, Strings.StringStiffenerShearReinforcement_CAMEL, new StiffenerShearReinforcementTable(this.Model));
        this.AddTable(this.Options.ResultsEnvelopeStiffenerTorsionReinforcement, StyleIdentifier.Heading3, Strings.StringStiffenerTorsionReinforcement_CAMEL, new StiffenerTorsionReinforcementTable(this.Model));
        this.AddTable(this.Options.ResultsEnvelopeStiffenerReinforcementSummary, StyleIdentifier.Heading3, Strings.StringStiffenerReinforcementSummary_CAMEL, new ShearTorsionReinforcementTable(this.Model));
        this.AddSectionHeader(this.Options.ResultsService, StyleIdentifier.Heading2, Strings.StringService);
        this.AddSectionHeader(this.Options.ResultsServiceNodalDisplacements, StyleIdentifier.Heading3, Strings.StringNodalDisplacements);
        // The lambda receives the model and an analysis case index and builds one table per
        // enabled service combination. Its final argument, true here and false in the ultimate
        // section, is the only difference between the two displacement factories.
        this.AddLoadCombinationTables(this.Options.ResultsServiceNodalDisplacements, StyleIdentifier.Heading4, LoadCombinationKind.Service, (model, analysisCase) => new WallForceTables.NodeDisplacementTable(model, analysisCase, true));
        this.AddSectionHeader(this.Options.ResultsServiceReactions, StyleIdentifier.Heading3, Strings.StringReactions);
        this.AddLoadCombinationTables(this.Options.ResultsServiceReactions, StyleIdentifier.Heading4, LoadCombinationKind.Service, (model, analysisCase) => new NodeReactionsTable(model, analysisCase));
        this.AddSectionHeader(this.Options.ResultsServiceSumOfReactions, StyleIdentifier.Heading3, Strings.StringSumOfReactions);
        this.AddLoadCombinationTables(this.Options.ResultsServiceSumOfReactions, StyleIdentifier.Heading4, LoadCombinationKind.Service, (model, analysisCase) => new CenterOfGravityTable(model, analysisCase));
        this.AddSectionHeader(this.Options.ResultsServicePlateInternalForces, StyleIdentifier.Heading3, Strings.StringPlateInternalForces_CAMEL);
        this.AddLoadCombinationTables(this.Options.ResultsServicePlateInternalForces, StyleIdentifier.Heading4, LoadCombinationKind.Service, (model, analysisCase) => new ElementForcesTable(model, analysisCase));
        this.AddSectionHeader(this.Options.ResultsServiceStiffenerInternalForces, StyleIdentifier.Heading3, Strings.StringStiffenerInternalForces_CAMEL);
        this.AddLoadCombinationTables(this.Options.ResultsServiceStiffenerInternalForces, StyleIdentifier.Heading4, LoadCombinationKind.Service, (model, analysisCase) => new StiffenerForcesTable(model, analysisCase));
        this.AddSectionHeader(this.Options.ResultsUltimate, StyleIdentifier.Heading2, Strings.StringUltimate);
        this.AddSectionHeader(this.Options.ResultsUltimateNodalDisplacements, StyleIdentifier.Heading3, Strings.StringNodalDisplacements);
        // Ultimate tables reuse the service factories, but AddLoadCombinationTables shifts their
        // analysis case index past the service combinations.
        this.AddLoadCombinationTables(this.Options.ResultsUltimateNodalDisplacements, StyleIdentifier.Heading4, LoadCombinationKind.Ultimate, (model, analysisCase) => new WallForceTables.NodeDisplacementTable(model, analysisCase, false));
        this.AddSectionHeader(this.Options.ResultsUltimateReactions, StyleIdentifier.Heading3, Strings.StringReactions);
        this.AddLoadCombinationTables(this.Options.ResultsUltimateReactions, StyleIdentifier.Heading4, LoadCombinationKind.Ultimate, (model, analysisCase) => new NodeReactionsTable(model, analysisCase));
        this.AddSectionHeader(this.Options.ResultsUltimateSumOfReactions, StyleIdentifier.Heading3, Strings.StringSumOfReactions);
        this.AddLoadCombinationTables(this.Options.ResultsUltimateSumOfReactions, StyleIdentifier.Heading4, LoadCombinationKind.Ultimate, (model, analysisCase) => new CenterOfGravityTable(model, analysisCase));
        this.AddSectionHeader(this.Options.ResultsUltimatePlateInternalForces, StyleIdentifier.Heading3, Strings.StringPlateInternalForces_CAMEL);
        this.AddLoadCombinationTables(this.Options.ResultsUltimatePlateInternalForces, StyleIdentifier.Heading4, LoadCombinationKind.Ultimate, (model, analysisCase) => new ElementForcesTable(model, analysisCase));
        this.AddSectionHeader(this.Options.ResultsUltimateStiffenerInternalForces, StyleIdentifier.Heading3, Strings.StringStiffenerInternalForces_CAMEL);
        this.AddLoadCombinationTables(this.Options.ResultsUltimateStiffenerInternalForces, StyleIdentifier.Heading4, LoadCombinationKind.Ultimate, (model, analysisCase) => new StiffenerForcesTable(model, analysisCase));
        this.AddSectionHeader(this.Options.ResultsUltimateWallCrossSectionalForces, StyleIdentifier.Heading3, Strings.StringWallCrossSectionalForces_CAMEL);
        // Cross-sectional forces appear only under Ultimate; this outline has no service
        // counterpart.
        this.AddLoadCombinationTables(this.Options.ResultsUltimateWallCrossSectionalForces, StyleIdentifier.Heading4, LoadCombinationKind.Ultimate, (model, analysisCase) => new CrossSectionForcesTable(model, analysisCase));
    }

    /// <summary>
    /// Records the heading in AllHeaders before calling the base, whether or not the option is
    /// enabled. The returned heading is the base class's heading, not the one stored in the list.
    /// </summary>
    protected override ReportHeading AddSectionHeader(Option option, StyleIdentifier headingLevel, string name)
    {
        this.AddHeaderOptions(headingLevel, name, option);

        return base.AddSectionHeader(option, headingLevel, name);
    }

    /// <summary>
    /// Creates an outline entry through the handler and links it to its option, so the entry can be
    /// traced back to the setting that controls it, then appends it. Nothing is written to the
    /// document here.
    /// </summary>
    private void AddHeaderOptions(StyleIdentifier headingLevel, string name, Option option)
    {
        var header = this._sectionHeaderHandler.CreateSectionHeader(headingLevel, name);

        header.Option = option;

        _allHeaders.Add(header);
    }

    /// <summary>
    /// A disabled option still leaves an entry in AllHeaders but produces no document heading or
    /// table; an enabled one gets both. The table's GetAllItems method is handed to the base as a
    /// delegate rather than as a ready list of rows.
    /// </summary>
    private void AddTable(Option option, StyleIdentifier headingLevel, string name, WallTableBase table)
    {
        if (!option.IsEnabled)
        {
            this.AddHeaderOptions(headingLevel, name, option);
            return;
        }

        // This is the same outline call as in the disabled branch, so the order of AllHeaders
        // matches the call order whichever options are on.
        this.AddHeaderOptions(headingLevel, name, option);

        var header = this.CreateHeading(headingLevel, name, option);

        this.AddTable(header, table, table.GetAllItems);
    }

    /// <summary>
    /// Expands one option into a table per load combination of the given kind. Child options are
    /// paired with combinations by position, so the i-th child must correspond to the i-th
    /// combination. The combination list must also be at least as long as the child list, or the
    /// indexer fails.
    /// </summary>
    private void AddLoadCombinationTables(Option option, StyleIdentifier headingLevel, LoadCombinationKind featureType, Func<WallReportingModel, int, WallTableBase> tableFactory)
    {
        // OfType drops children that are not IdentifiedOption, and those children do not count
        // toward the position i.
        var loadCombinationOptions = option.Children.OfType<IdentifiedOption>().ToList();

        // Service and ultimate combinations come from separate lists on the model input; any kind
        // other than Service selects the ultimate list.
        var featureTypeLoadCombinations = featureType == LoadCombinationKind.Service ?
            this.Model.Input.ServiceLoadCombinations :
            this.Model.Input.UltimateLoadCombinations;

        // When the whole group is off, every child still gets an outline entry labelled with its
        // untrimmed combination label, and no tables are built.
        if (!option.IsEnabled)
        {
            for (int i = 0; i < loadCombinationOptions.Count; i++)
            {
                IdentifiedOption loadCombinationOption = loadCombinationOptions[i];
                string name = featureTypeLoadCombinations[i].Label;

                this.AddHeaderOptions(headingLevel, name, loadCombinationOption);
            }

            return;
        }

        for (int i = 0; i < loadCombinationOptions.Count; i++)
        {
            IdentifiedOption loadCombinationOption = loadCombinationOptions[i];

            // In the enabled path a disabled child is skipped before AddTable is reached, so,
            // unlike other disabled options, it leaves no entry in AllHeaders.
            if (!loadCombinationOption.IsEnabled)
            {
                continue;
            }

            string loadCombinationLabel = featureTypeLoadCombinations[i].Label;

            if (_trimLoadCombinationLabels)
            {
                // Truncation changes only the heading text; the index into the combination list
                // and the analysis case are unaffected.
                loadCombinationLabel = WallTableBase.TruncateWideText(loadCombinationLabel);
            }

            // Analysis cases number the service combinations first and the ultimate ones after
            // them. For example, with 3 service combinations, ultimate combination 1 becomes
            // analysis case 4, while service combination 1 stays case 1.
            int analysisCase = i;

            if (featureType == LoadCombinationKind.Ultimate)
            {
                analysisCase += this.Model.Input.ServiceLoadCombinations.Count;
            }

            // The factory receives the shifted index, so the table is built for that analysis case
            // rather than for the combination's position within its own list.
            var table = tableFactory?.Invoke(this.Model, analysisCase);

            // The child option is passed on, so AddTable checks it again (it is already known to
            // be enabled) and records its outline entry under the possibly trimmed label.
            this.AddTable(loadCombinationOption, headingLevel, loadCombinationLabel, table);
        }
    }
}
