/*
 * Builds the ordered outline of the wall paged report by registering pages on the base definition:
 * a cover and contents page first, then one optional table section per report option, and a
 * screenshots page last. Each section pairs an option with a heading style, a localized caption
 * and, where a table belongs under it, a factory that builds the table from the context's model;
 * entries without a factory act as group headings. Results that vary by load combination go
 * through a second overload, which adds one section per checked combination and maps it to a
 * combined combination index. The context is stored before any section is added, because both
 * overloads read it.
 */
using System;
using System.Linq;
using Aspose.Words;
using CoverContentsRules;
using GridLineTables;
using LoadCaseTables;
using ReportFramework;
using MeshLoading;
using NodeSupportTables;
using ProjectInfoTables;
using ReportGeneration;
using ReportHelpers;
using ReportTables;
using SolverMessageTables;
using SpringSupportTables;
using StiffenerReporting;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.AppManager.Wall;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Pages;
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
using MeldaZa.CoreAssets.Localizer;
using WallForceTables;
using WallReport.Tables;
using WallReportTables;
using WallTables;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Paged {
  /// <summary>
  /// Defines the content of the wall paged report.
  /// </summary>
  public sealed class WallPagedReportDefinition : ReportDefinitionBase {

    /// <summary>
    /// Context shared by every section and factory; set once in the constructor and read back
    /// through PageContext.
    /// </summary>
    private readonly ReportContext m_PageContext;

    /// <summary>
    /// Initializes a new instance of the <see cref="WallPagedReportDefinition" /> class.
    /// </summary>
    /// <param name="pageContext">A context for the wall paged report page generation.</param>
    /// <exception cref="System.ArgumentNullException">pageContext</exception>
    public WallPagedReportDefinition(ReportContext pageContext) {
      // This assignment must come before the AddOption calls: the per-combination overload reads
      // PageContext.Model.Input at once, and every table factory reads PageContext.Model when it
      // runs.
      m_PageContext = pageContext ?? throw new ArgumentNullException(nameof(pageContext));
      var options = pageContext.Options;
      // The cover and contents page is added before every option section.
      this.AddPage(new CoverAndContentsRenderer(pageContext));

      // Project
      this.AddOption(options.Project,                       style: StyleIdentifier.Heading1, Strings.StringProject);
      // Heading1 entries with no factory carry only a caption, so they group the Heading2 and
      // Heading3 sections registered after them.
      this.AddOption(options.ProjectGeneralInformation,     style: StyleIdentifier.Heading2, Strings.StringGeneral_Information, model => new ProjectInfoTable(model));
      this.AddOption(options.ProjectSolverOptions,          style: StyleIdentifier.Heading2, Strings.StringSolverOptions, model => new AnalysisOptionsTable(model));

      // Definitions
      this.AddOption(options.Definitions,                       style: StyleIdentifier.Heading1, Strings.StringDefinitions);
      this.AddOption(options.DefinitionsGrid,                   style: StyleIdentifier.Heading2, Strings.StringGridLines_CAMEL);
      // The grid line table gets false for the vertical section and true for the horizontal one.
      this.AddOption(options.DefinitionsGridVertical,           style: StyleIdentifier.Heading3, Strings.StringVertical, model => new GridLineTable(model, false));
      this.AddOption(options.DefinitionsGridHorizontal,         style: StyleIdentifier.Heading3, Strings.StringHorizontal, model => new GridLineTable(model, true));
      this.AddOption(options.DefinitionsObjects,                style: StyleIdentifier.Heading2, Strings.StringObjects);
      this.AddOption(options.DefinitionsObjectsPlates,          style: StyleIdentifier.Heading3, Strings.StringPlates, model => new PlateTable(model));
      this.AddOption(options.DefinitionsObjectsStiffenerProperties,  style: StyleIdentifier.Heading3, Strings.StringStiffenerHyphenProperties, model => new StiffenerTable(model));            
      this.AddOption(options.DefinitionsObjectsStiffenerGeometry,  style: StyleIdentifier.Heading3, Strings.StringStiffenerHyphenGeometry, model => new StiffenerGeometryTable(model));
      this.AddOption(options.DefinitionsProperties,             style: StyleIdentifier.Heading2, Strings.StringProperties);
      this.AddOption(options.DefinitionPropertiesConcrete,      style: StyleIdentifier.Heading3, Strings.StringConcrete, model => new ConcreteDefinitionsTable(model));
      this.AddOption(options.DefinitionsPropertiesReinforcement,       style: StyleIdentifier.Heading3, Strings.StringReinforcement, model => new ReinforcementTable(model, 2));
      this.AddOption(options.DefinitionsPropertiesPlateCrackingCoefficients, style: StyleIdentifier.Heading3, Strings.StringPlateCrackingCoefficients_CAMEL, model => new PlateCrackingCoefficientsTable(model));
      this.AddOption(options.DefinitionsPropertiesPlateDesignCriteria, style: StyleIdentifier.Heading3, Strings.StringPlateDesignCriteria_CAMEL, model => new PlateDesignCriteriaTable(model));

      this.AddOption(options.DefinitionsPropertiesStiffenerCrackingCoefficients,style:StyleIdentifier.Heading3,Strings.StringStiffenerCrackingCoefficients_CAMEL,model=>new StiffenerCrackingCoefficientsTable(model,2));
      this.AddOption(options.DefinitionsPropertiesStiffenerDesignCriteria,style:StyleIdentifier.Heading3,Strings.StringStiffenerDesignCriteria_CAMEL,model=>new StiffenerDesignCriteriaTable(model));

      this.AddOption(options.DefinitionsRestraints,             style: StyleIdentifier.Heading2, Strings.StringRestraints);
      this.AddOption(options.DefinitionsRestraintsSupports,     style: StyleIdentifier.Heading3, Strings.StringSupports, model => new SupportTable(model));
      this.AddOption(options.DefinitionsRestraintsSprings,      style: StyleIdentifier.Heading3, Strings.StringSprings, model => new SpringTable(model));
      this.AddOption(options.DefinitionsLoads,                  style: StyleIdentifier.Heading2, Strings.StringLoadCaseCombo);
      this.AddOption(options.DefinitionsLoadsCases,             style: StyleIdentifier.Heading3, Strings.StringLoadCases_CAMEL, model => new LoadCaseTable(model));
      // Passes a method group instead of a lambda so the table can be given this instance's
      // refresh callback.
      this.AddOption(options.DefinitionsLoadsCombinations,      style: StyleIdentifier.Heading3, Strings.StringLoadCombinations, CreateLoadCombosTable);

      // Assignments
      this.AddOption(options.Assignments,               style: StyleIdentifier.Heading1, Strings.StringAssignments);
      this.AddOption(options.AssignmentsNodes,          style: StyleIdentifier.Heading2, Strings.StringNodes, model => new NodeSupportTable(model));
      this.AddOption(options.AssignmentsPlates,         style: StyleIdentifier.Heading2, Strings.StringPlates, model => new AssignmentsPlatesTable(model));
      this.AddOption(options.AssignmentsStiffeners,     style: StyleIdentifier.Heading2, Strings.StringStiffeners, model => new AssignmentsStiffenersTable(model));
      this.AddOption(options.AssignmentsPointLoads,     style: StyleIdentifier.Heading2, Strings.StringPointLoads_CAMEL, model => new PointLoadsTable(model));
      this.AddOption(options.AssignmentsUniformAreaLoads, style: StyleIdentifier.Heading2, Strings.StringUniformAreaLoads_CAMEL, model => new UniformAreaLoadsTable(model));
      this.AddOption(options.AssignmentsLinearAreaLoads, style: StyleIdentifier.Heading2, Strings.StringLinearAreaLoads_CAMEL, model => new LinearAreaLoadsTable(model));
      this.AddOption(options.AssignmentsUnfiormLineLoads, style: StyleIdentifier.Heading2, Strings.StringUniformLineLoads_CAMEL, model => new UniformLineLoadsTable(model));

   
      //Analytical Model
      this.AddOption(options.AnalyticalModel,style: StyleIdentifier.Heading1,Strings.StringAnalyticalModel_CAMEL);
      // The Analytical Model group nests three levels: Heading2 groups, Heading3 element kinds,
      // and Heading4 load tables under Loaded Elements.
      this.AddOption(options.AnalyticalMesh,style: StyleIdentifier.Heading2,Strings.StringMesh,model=>new MeshSettingsTable(model));
      this.AddOption(options.AnalyticaGeometry,style: StyleIdentifier.Heading2,Strings.StringElementGeometry_CAMEL);
      this.AddOption(options.AnalyticalGeometryPlateElements,style: StyleIdentifier.Heading3,Strings.StringPlateElements_CAMEL,model=>new PlateElementsTable(model));
      this.AddOption(options.AnalyticalGeometryStiffenerElements,style: StyleIdentifier.Heading3,Strings.StringStiffenerElements_CAMEL,model=>new StiffenerElementsTable(model));
      this.AddOption(options.AnalyticalProperties,style: StyleIdentifier.Heading2,Strings.StringElementProperties);
      this.AddOption(options.AnalyticalPropertiesPlateElements,style: StyleIdentifier.Heading3,Strings.StringPlateElements_CAMEL,model=>new PropertiesPlateElementsTable(model));

      this.AddOption(options.AnalyticalPropertiesStiffenerElements,style: StyleIdentifier.Heading3,Strings.StringStiffenerElements_CAMEL,model=>new PropertiesStiffenerElementsTable(model));
      this.AddOption(options.AnalyticalLoaded,style: StyleIdentifier.Heading2,Strings.StringLoadedElements);
    
      // A heading-only Heading3 entry, so the area load tables after it sit at Heading4 beneath
      // it.
      this.AddOption(options.AnalyticalLoadedPlate,style: StyleIdentifier.Heading3,Strings.StringPlateElements_CAMEL);
      this.AddOption(options.AnalyticalLoadedPlateUniformAreaLoads,style: StyleIdentifier.Heading4,Strings.StringUniformAreaLoads_CAMEL,model=>new LoadedUniformAreaLoadsTable(model));
      this.AddOption(options.AnalyticalLoadedPlateLinearAreaLoads,style: StyleIdentifier.Heading4,Strings.StringLinearAreaLoads_CAMEL,model=>new LoadedLinearAreaLoadsTable(model));

      // Heading-only entry for stiffener elements; its line load table follows at Heading4.
      this.AddOption(options.AnalyticalLoadedStiff,style: StyleIdentifier.Heading3,Strings.StringStiffenerElements_CAMEL);
      this.AddOption(options.AnalyticalLoadedStiffenerUnfiormLineLoads,style: StyleIdentifier.Heading4,Strings.StringUniformLineLoads_CAMEL,model=>new LoadedUniformLineLoadsTable(model));
 
      //Results
      this.AddOption(options.Results,style: StyleIdentifier.Heading1,Strings.StringResults);
      this.AddOption(options.ResultsSolverMessages,style: StyleIdentifier.Heading1,Strings.StringSolverMessages,model=>new SolverMessagesTable(model));

      // The Envelope group holds single tables covering all combinations, unlike the Service and
      // Ultimate groups below, which repeat a table for each combination.
      this.AddOption(options.ResultsEnvelope,style: StyleIdentifier.Heading2,Strings.StringEnvelope);
      // The global:: prefix is needed because both imported WallReport.Tables and WallForceTables
      // namespaces declare a NodeDisplacementTable.
      this.AddOption(options.ResultsEnvelopeNodalDisplacements,style: StyleIdentifier.Heading3,Strings.StringServiceDisplacements,model=>new global::WallReport.Tables.NodeDisplacementTable(model));
      this.AddOption(options.ResultsEnvelopePlateFlexureReinforcement,style: StyleIdentifier.Heading3,Strings.StringPlateFlexureReinforcement_CAMEL,model=>new PlateFlexureReinforcementTable(model));
      // Heading-only entry; the in-plane and out-of-plane shear tables follow at Heading4 under
      // it.
      this.AddOption(options.ResultsEnvelopeWallShear,style: StyleIdentifier.Heading3,Strings.StringWallConcreteShearStrength_CAMEL);
      this.AddOption(options.ResultsEnvelopeWallInPlaneShear,style: StyleIdentifier.Heading4,Strings.StringInPlaneShear_CAMEl,model=>new InPlaneShearTable(model));
      this.AddOption(options.ResultsEnvelopeWallOutOfPlaneShear,style: StyleIdentifier.Heading4,Strings.StringOutOfPlaneShear_CAMEL,model=>new OutOfPlaneShearTable(model));

      this.AddOption(options.ResultsEnvelopeStiffenerFlexureReinforcement,style: StyleIdentifier.Heading3,Strings.StringStiffenerFlexureReinforcement_CAMEL,model=>new FlexureReinforcementTable(model));
      this.AddOption(options.ResultsEnvelopeStiffenerShearReinforcement,style: StyleIdentifier.Heading3,Strings.StringStiffenerShearReinforcement_CAMEL,model=>new StiffenerShearReinforcementTable(model));
      this.AddOption(options.ResultsEnvelopeStiffenerTorsionReinforcement,style: StyleIdentifier.Heading3,Strings.StringStiffenerTorsionReinforcement_CAMEL,model=>new StiffenerTorsionReinforcementTable(model));
      this.AddOption(options.ResultsEnvelopeStiffenerReinforcementSummary,style: StyleIdentifier.Heading3,Strings.StringStiffenerReinforcementSummary_CAMEL,model=>new ShearTorsionReinforcementTable(model));

      // Each Service result is registered twice with the same option: a Heading3 caption-only
      // section, then the per-combination overload, which adds one Heading4 section per Service
      // combination.
      this.AddOption(options.ResultsService,style: StyleIdentifier.Heading2,Strings.StringService);
      this.AddOption(options.ResultsServiceNodalDisplacements,style: StyleIdentifier.Heading3,Strings.StringNodalDisplacements);
      // Uses WallForceTables' NodeDisplacementTable, which takes a combination index; the Service
      // entry passes true here and the Ultimate entry passes false.
      this.AddOption(options.ResultsServiceNodalDisplacements,style: StyleIdentifier.Heading4,LoadCombinationKind.Service,(model,comboIndex)=>new global::WallForceTables.NodeDisplacementTable(model,comboIndex,true));
      this.AddOption(options.ResultsServiceReactions,style: StyleIdentifier.Heading3,Strings.StringReactions);
      this.AddOption(options.ResultsServiceReactions,style: StyleIdentifier.Heading4,LoadCombinationKind.Service,(model,comboIndex)=>new NodeReactionsTable(model,comboIndex));
      this.AddOption(options.ResultsServiceSumOfReactions,style: StyleIdentifier.Heading3,Strings.StringSumOfReactions);
      this.AddOption(options.ResultsServiceSumOfReactions,style: StyleIdentifier.Heading4,LoadCombinationKind.Service,(model,comboIndex)=>new CenterOfGravityTable(model,comboIndex));
      this.AddOption(options.ResultsServicePlateInternalForces,style: StyleIdentifier.Heading3,Strings.StringPlateInternalForces_CAMEL);
      this.AddOption(options.ResultsServicePlateInternalForces,style: StyleIdentifier.Heading4,LoadCombinationKind.Service,(model,comboIndex)=>new ElementForcesTable(model,comboIndex));
      this.AddOption(options.ResultsServiceStiffenerInternalForces,style: StyleIdentifier.Heading3,Strings.StringStiffenerInternalForces_CAMEL);
      this.AddOption(options.ResultsServiceStiffenerInternalForces,style: StyleIdentifier.Heading4,LoadCombinationKind.Service,(model,comboIndex)=>new StiffenerForcesTable(model,comboIndex));      
  
      // Mirrors the Service group, but the combination indices given to each factory are offset
      // past the Service combinations (see the per-combination overload).
      this.AddOption(options.ResultsUltimate,style: StyleIdentifier.Heading2,Strings.StringUltimate);
      this.AddOption(options.ResultsUltimateNodalDisplacements,style: StyleIdentifier.Heading3,Strings.StringNodalDisplacements);
      this.AddOption(options.ResultsUltimateNodalDisplacements,style: StyleIdentifier.Heading4,LoadCombinationKind.Ultimate,(model,comboIndex)=>new global::WallForceTables.NodeDisplacementTable(model,comboIndex,false));
      this.AddOption(options.ResultsUltimateReactions,style: StyleIdentifier.Heading3,Strings.StringReactions);
      this.AddOption(options.ResultsUltimateReactions,style: StyleIdentifier.Heading4,LoadCombinationKind.Ultimate,(model,comboIndex)=>new NodeReactionsTable(model,comboIndex));
      this.AddOption(options.ResultsUltimateSumOfReactions,style: StyleIdentifier.Heading3,Strings.StringSumOfReactions);
      this.AddOption(options.ResultsUltimateSumOfReactions,style: StyleIdentifier.Heading4,LoadCombinationKind.Ultimate,(model,comboIndex)=>new CenterOfGravityTable(model,comboIndex));
      this.AddOption(options.ResultsUltimatePlateInternalForces,style: StyleIdentifier.Heading3,Strings.StringPlateInternalForces_CAMEL);
      this.AddOption(options.ResultsUltimatePlateInternalForces,style: StyleIdentifier.Heading4,LoadCombinationKind.Ultimate,(model,comboIndex)=>new ElementForcesTable(model,comboIndex));
      this.AddOption(options.ResultsUltimateStiffenerInternalForces,style: StyleIdentifier.Heading3,Strings.StringStiffenerInternalForces_CAMEL);
      this.AddOption(options.ResultsUltimateStiffenerInternalForces,style: StyleIdentifier.Heading4,LoadCombinationKind.Ultimate,(model,comboIndex)=>new StiffenerForcesTable(model,comboIndex));
      this.AddOption(options.ResultsUltimateWallCrossSectionalForces,style: StyleIdentifier.Heading3,Strings.StringWallCrossSectionalForces_CAMEL);
      this.AddOption(options.ResultsUltimateWallCrossSectionalForces,style: StyleIdentifier.Heading4,LoadCombinationKind.Ultimate,(model,comboIndex)=>new CrossSectionForcesTable(model,comboIndex));

      // The screenshots page comes after all option sections.
      this.AddPage(new ScreenshootsPage(pageContext));
    }

    /// <summary>Gets the page context.</summary>
    /// <value>The page context.</value>
    public ReportContext PageContext {
      // Read by both AddOption overloads and by the deferred table factories.
      get { return m_PageContext; }
    }

    /// <summary>
    /// Adds one optional section for the option. The factory is wrapped in a lambda that is not run
    /// here, so the table is built only when the section calls it, using the model current at that
    /// time. A null factory gives a section whose table factory returns null, which is how
    /// heading-only entries are made.
    /// </summary>
    private void AddOption(Option option, StyleIdentifier style, string caption, Func<WallReportingModel, WallTableBase> createTable = null) {
      AddPage(new OptionalTableSection(PageContext, option, style, caption, () => {
        // The null-conditional call turns a missing factory into a null table instead of an
        // exception.
        return createTable?.Invoke(PageContext.Model);
      }));
    }

    /// <summary>
    /// Adds one section per load combination under a parent option whose children are the
    /// per-combination options. Child i lines up with entry i of the Service or Ultimate
    /// combination list, so that list must have at least as many entries as there are identified
    /// children; otherwise indexing localCombos throws.
    /// </summary>
    private void AddOption(Option option, StyleIdentifier style, LoadCombinationKind comboType, Func<WallReportingModel, int,WallTableBase> createTable = null) {
      // Only IdentifiedOption children count; their position in this list is the combination
      // position used for the label and the index.
      var documentContentOptions = option.Children.OfType<IdentifiedOption>()
                                                  .ToList();
      // The kind selects which label list supplies the captions; the table index itself is
      // computed below.
      var localCombos = comboType == LoadCombinationKind.Service
                          ? PageContext.Model.Input.ServiceLoadCombinations
                          : PageContext.Model.Input.UltimateLoadCombinations;
      // When the parent is unchecked, the children's states are ignored. Each combination still
      // gets a caption-only section bound to the parent option, with no table.
      if (option.IsChecked == false) {
        for(int i = 0; i < documentContentOptions.Count; i++) {
          var optionCaption = TruncationExtensions.Truncate(localCombos[i].Label);
          // Delegates to the first overload with no factory, so no table is ever built for these
          // entries.
          AddOption(option, style, optionCaption, createTable: null);      
        }
        // Returning here keeps the checked-children loop below from adding a second set of
        // sections.
        return; 
      }

      // With the parent checked, only checked children produce sections, each bound to its own
      // child option.
      for(int i = 0; i < documentContentOptions.Count; i++) {
        var documentContentOption = documentContentOptions[i];
        // Unchecked children add nothing, not even a heading.
        if (documentContentOption.IsChecked == false)
          continue;
        // The copy is needed because the factory lambda runs later: capturing the loop variable i
        // would give every section the value i has once the loop ends.
        int comboIndex =i;
        // Ultimate combinations come after the Service ones in the shared index space. For
        // example, with 3 Service combinations, Ultimate child 1 gets index 1 + 3 = 4, while
        // Service child 1 stays at 1.
        if (comboType == LoadCombinationKind.Ultimate)
          comboIndex+= PageContext.Model.Input.ServiceLoadCombinations.Count;
        // The caption comes from the combination's label, truncated, and is indexed by the local
        // position i, not by the offset comboIndex.
        var optionCaption = TruncationExtensions.Truncate(localCombos[i].Label);
        // The deferred factory receives the offset index, and the section is bound to the child
        // option instead of the parent.
        AddPage(new OptionalTableSection(PageContext, documentContentOption, style, optionCaption, () => createTable?.Invoke(PageContext.Model, comboIndex)));
      }
    }

    /// <summary>
    /// Builds the load combinations table with true as its second argument and a callback that asks
    /// the renderer to refresh applicability indications.
    /// </summary>
    private WallTableBase CreateLoadCombosTable(WallReportingModel model) {
      // The explicit Action cast turns the method group into a delegate bound to this instance.
      return new LoadCombinationTable(model, true, (Action) RefreshApplicabilityIndications);
    }

    void RefreshApplicabilityIndications() {
      // Forwards to the renderer held by the shared context, so the refresh reaches the report
      // currently being rendered.
      PageContext.Renderer.RefreshApplicabilityIndications(1);
    }
  }
}
