namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using GUI.Reporter.Core.Data;
	using GUI.Reporter.Core.Rendering;
	using Infrastructure.Extensions;
	using ReportGeneration;

	public sealed class WallDocumentContentOptions : DocumentContentOptionsCore
	{
		/// <summary>
		/// This maps option instances to the names of the public properties that hold them. It is
		/// filled on the first GetBookmarkName call.
		/// </summary>
		readonly Dictionary<Option, string>
			optionToName = new Dictionary<Option, string>();

		/// <summary>
		/// This is keyed by bookmark, not by id, and is what FindOptionById searches.
		/// </summary>
		readonly Dictionary<string, Option>
			allIdsNew = new Dictionary<string, Option>();

		readonly List<Option>
			allOptions = new List<Option>();

		/// <summary>
		/// This holds only the non-blank ids added with isUnique set, and is used to reject
		/// duplicates.
		/// </summary>
		readonly HashSet<string>
			allOptionIds = new HashSet<string>();

		/// <summary>
		/// Ids must be unique across all options because AddOption throws on a repeated non-blank
		/// id. Bookmarks are not checked, and a repeated bookmark silently replaces the earlier
		/// entry in the bookmark lookup.
		/// </summary>
		public WallDocumentContentOptions()
		{
			// The options form a tree through the parent argument, so each parent has to be
			// created before its children. Moving a line above its parent's line would pass null
			// and attach the child at the root.
			CoverContents = AddOption(null, null, "SP_COVCON");
			Cover = AddOption(CoverContents, null, "SP_COV");
			Contents = AddOption(CoverContents, null, "SP_CON");
			Project = AddOption(null, null, "SP_PR");
			ProjectGeneralInformation = AddOption(Project, "GeneralInfo", "SP_PR_GI");
			ProjectSolverOptions = AddOption(Project, "SolverOptions", "SP_PR_SO");

			Definitions = AddOption(null, null, "SP_DEF");
			DefinitionsGrid = AddOption(Definitions, null, "SP_DEF_G");
			DefinitionsGridVertical = AddOption(DefinitionsGrid, "GridVertical", "SP_DEF_G_VER");
			DefinitionsGridHorizontal = AddOption(DefinitionsGrid, "GridHorizontal", "SP_DEF_G_HOR");
			// This bookmark, like the two restraint bookmarks further down, has no "SP_" prefix.
			// FindOptionById matches bookmarks exactly, so callers must use the string exactly as
			// written here.
			DefinitionsObjects = AddOption(Definitions, null, "DEF_O");
			DefinitionsObjectsPlates = AddOption(DefinitionsObjects, "DefObjPlates", "SP_DEF_O_PL");
			DefinitionsObjectsStiffenerProperties = AddOption(DefinitionsObjects, "DefObjStifProp", "SP_DEF_O_SP");
			DefinitionsObjectsStiffenerGeometry = AddOption(DefinitionsObjects, "DefObjStiffGeom", "SP_DEF_O_SG");
			DefinitionsProperties = AddOption(Definitions, null, "SP_DEF_P");
			DefinitionPropertiesConcrete = AddOption(DefinitionsProperties, "DefPropConcrete", "SP_DEF_P_CONC");
			DefinitionsPropertiesReinforcement = AddOption(DefinitionsProperties, "DefPropReinf", "SP_DEF_P_REIN");
			DefinitionsPropertiesPlateCrackingCoefficients = AddOption(DefinitionsProperties, "DefinitionsPlateCrackingCoeff", "SP_DEF_P_PCC");
			DefinitionsPropertiesPlateDesignCriteria = AddOption(DefinitionsProperties, "DefPropPlaDesCrit", "SP_DEF_P_PDC");
			DefinitionsPropertiesStiffenerCrackingCoefficients = AddOption(DefinitionsProperties, "DefPropStifCrackCoeff", "SP_DEF_P_SCC");
			DefinitionsPropertiesStiffenerDesignCriteria = AddOption(DefinitionsProperties, "DefPropStiffDesCrit", "SP_DEF_P_SDC");
			DefinitionsRestraints = AddOption(Definitions, null, "SP_DEF_R");
			DefinitionsRestraintsSupports = AddOption(DefinitionsRestraints, "DefResSupp", "DEF_R_SUPP");
			DefinitionsRestraintsSprings = AddOption(DefinitionsRestraints, "DefResSpr", "DEF_R_SPR");
			DefinitionsLoads = AddOption(Definitions, null, "SP_DEF_L");
			DefinitionsLoadsCases = AddOption(DefinitionsLoads, "DefLoadCases", "SP_DEF_L_CASES");
			DefinitionsLoadsCombinations = AddOption(DefinitionsLoads, "DefLoadComb", "SP_DEF_L_COMB");

			Assignments = AddOption(null, null, "SP_ASS");
			AssignmentsNodes = AddOption(Assignments, "AssignNodes", "SP_ASS_NODE");
			AssignmentsPlates = AddOption(Assignments, "AssignPlates", "SP_ASS_PLATE");
			AssignmentsStiffeners = AddOption(Assignments, "AssignStiff", "SP_ASS_STIFF");
			AssignmentsPointLoads = AddOption(Assignments, "AssignPointLoads", "SP_ASS_PL");
			AssignmentsUniformAreaLoads = AddOption(Assignments, "AssignUniformAreaLoads", "SP_ASS_UN_AR_LO");
			AssignmentsLinearAreaLoads = AddOption(Assignments, "AssignLineAreaLoads", "SP_ASS_LI_AR_LO");
			AssignmentsUnfiormLineLoads = AddOption(Assignments, "AssignUniformLineLoads", "SP_ASS_UN_LI_LO");

			AnalyticalModel = AddOption(null, null, "SP_AN");
			AnalyticalMesh = AddOption(AnalyticalModel, "AnalyticalMesh", "SP_AM_MES");
			// The child options below receive this same instance as their parent, so a rename has
			// to be applied at all of these uses together.
			AnalyticaGeometry = AddOption(AnalyticalModel, null, "SP_AN_EG");
			AnalyticalGeometryPlateElements = AddOption(AnalyticaGeometry, "Analytical.ElemGeometry.PlateElements", "SP_AN_EG_PE");
			AnalyticalGeometryStiffenerElements = AddOption(AnalyticaGeometry, "Analytical.ElemGeometry.StiffElements", "SP_AN_EG_SE");
			AnalyticalProperties = AddOption(AnalyticalModel, null, "SP_AN_EP");
			AnalyticalPropertiesPlateElements = AddOption(AnalyticalProperties, "Analytical.ElemProperties.PlateElements", "SP_AN_EP_PE");
			AnalyticalPropertiesStiffenerElements = AddOption(AnalyticalProperties, "Analytical.ElemProperties.StiffElements", "SP_AN_EP_SE");
			AnalyticalLoaded = AddOption(AnalyticalModel, null, "SP_AN_LE");
			AnalyticalLoadedPlate = AddOption(AnalyticalLoaded, null, "SP_AN_LE_PE");
			AnalyticalLoadedPlateUniformAreaLoads = AddOption(AnalyticalLoadedPlate, "Analytical.LoadedElem.Plate.UniformAreaLoads", "SP_AN_LE_PE_UAL");
			AnalyticalLoadedPlateLinearAreaLoads = AddOption(AnalyticalLoadedPlate, "Analytical.LoadedElem.Plate.LinearAreaLoads", "SP_AN_LE_PE_LAL");
			AnalyticalLoadedStiff = AddOption(AnalyticalLoaded, null, "SP_AN_LE_SE");
			AnalyticalLoadedStiffenerUnfiormLineLoads = AddOption(AnalyticalLoadedStiff, "Analytical.LoadedElem.Stiff.UniformLineLoads", "SP_AN_LE_SE_ULL");

			Results = AddOption(null, null, "SP_RES");
			ResultsSolverMessages = AddOption(Results, "Res.SolverMsg", "SP_RES_SM");

			ResultsEnvelope = AddOption(Results, null, "SP_RES_E");
			ResultsEnvelopeNodalDisplacements = AddOption(ResultsEnvelope, "Res.Env.NodDispl", "SP_RES_E_ND");
			ResultsEnvelopePlateFlexureReinforcement = AddOption(ResultsEnvelope, "Res.Env.PlFlexReinf", "SP_RES_E_PFR");
			// This is a grouping node with no id. Its two children carry bookmarks with a
			// different middle segment from the one used here.
			ResultsEnvelopeWallShear = AddOption(ResultsEnvelope, null, "SP_RES_ENV_WS");
			ResultsEnvelopeWallInPlaneShear = AddOption(ResultsEnvelopeWallShear, "Res.Env.WallShear.InPlane", "SP_RES_ENV_WCSS_IPS");
			ResultsEnvelopeWallOutOfPlaneShear = AddOption(ResultsEnvelopeWallShear, "Res.Env.WallShear.OutOfPlane", "SP_RES_ENV_WCSS_OOPS");
			ResultsEnvelopeStiffenerFlexureReinforcement = AddOption(ResultsEnvelope, "Res.Env.StifFlexReinf", "SP_RES_ENV_SFR");
			ResultsEnvelopeStiffenerShearReinforcement = AddOption(ResultsEnvelope, "Res.Env.StiffShearReinf", "SP_RES_ENV_SSR");
			ResultsEnvelopeStiffenerTorsionReinforcement = AddOption(ResultsEnvelope, "Res.Env.StiffTorReinf", "SP_RES_ENV_STR");
			ResultsEnvelopeStiffenerReinforcementSummary = AddOption(ResultsEnvelope, "Res.Env.StifReinfSum", "SP_RES_ENV_SRS");

			ResultsService = AddOption(Results, null, "SP_RES_SVC");
			ResultsServiceNodalDisplacements = AddOption(ResultsService, "Res.Svc.NodDisp", "SP_RES_SVC_ND");
			ResultsServiceReactions = AddOption(ResultsService, "Res.Svc.React", "SP_RES_SVC_REACT");
			ResultsServiceSumOfReactions = AddOption(ResultsService, "Res.Svc.SumOfReact", "SP_RES_SVC_SOR");
			ResultsServicePlateInternalForces = AddOption(ResultsService, "Res.Svc.PlateIntForces", "SP_RES_SVC_PIF");
			ResultsServiceStiffenerInternalForces = AddOption(ResultsService, "Res.Svc.StiffIntForces", "SP_RES_SVC_SIF");

			ResultsUltimate = AddOption(Results, null, "SP_RES_ULT");
			ResultsUltimateNodalDisplacements = AddOption(ResultsUltimate, "Res.Ult.NodDisp", "SP_RES_ULT_ND");
			ResultsUltimateReactions = AddOption(ResultsUltimate, "Res.Ult.React", "SP_RES_ULT_REACT");
			ResultsUltimateSumOfReactions = AddOption(ResultsUltimate, "Res.Ult.SumOfReact", "SP_RES_ULT_SOR");
			ResultsUltimatePlateInternalForces = AddOption(ResultsUltimate, "Res.Ult.PlateIntForces", "SP_RES_ULT_PIF");
			ResultsUltimateWallCrossSectionalForces = AddOption(ResultsUltimate, "Res.Ult.WalCrossSecForces", "SP_RES_ULT_WCSF");
			ResultsUltimateStiffenerInternalForces = AddOption(ResultsUltimate, "Res.Ult.StiffIntForces", "SP_RES_ULT_SIF");
			// This option is added with no parent and is not included in either dynamic list
			// below.
			Screenshoots = AddOption(null, null, "SP_SCREENSOOTS");

			// Only the leaf result options are listed here, not the ResultsService header itself.
			// The ultimate list below also includes the wall cross-sectional forces entry, which
			// has no service counterpart.
			ServiceDynamicItems.AddRange
			(ResultsServiceNodalDisplacements,
				ResultsServiceReactions,
				ResultsServiceSumOfReactions,
				ResultsServicePlateInternalForces,
				ResultsServiceStiffenerInternalForces);

			UltimateDynamicItems.AddRange
			(ResultsUltimateNodalDisplacements,
				ResultsUltimateReactions,
				ResultsUltimateSumOfReactions,
				ResultsUltimatePlateInternalForces,
				ResultsUltimateWallCrossSectionalForces,
				ResultsUltimateStiffenerInternalForces);
		}

		/// <summary>
		/// Lists all possible options.
		/// </summary>
		/// <value>
		/// All Options.
		/// </value>
		public IReadOnlyList<Option> AllOptions
			=> allOptions;

		/// <summary>
		/// List of options to be ignored in service analysis.
		/// </summary>
		/// <value>
		/// The service dynamic items.
		/// </value>
		public List<Option> ServiceDynamicItems { get; } = new List<Option>();

		/// <summary>
		/// List of options to be ignored in ultimate analysis.
		/// </summary>
		/// <value>
		/// The ultimate dynamic items.
		/// </value>
		public List<Option> UltimateDynamicItems { get; } = new List<Option>();

		/// <summary>
		/// Gets the cover contents.
		/// </summary>
		/// <value>
		/// The cover contents.
		/// </value>
		public Option CoverContents { get; }

		/// <summary>
		/// Gets the cover.
		/// </summary>
		/// <value>
		/// The cover.
		/// </value>
		public Option Cover { get; }

		/// <summary>
		/// Gets the contents.
		/// </summary>
		/// <value>
		/// The contents.
		/// </value>
		public Option Contents { get; }

		/// <summary>
		/// Gets the project.
		/// </summary>
		/// <value>
		/// The project.
		/// </value>
		public Option Project { get; }

		/// <summary>
		/// Gets the Project General Information.
		/// </summary>
		/// <value>
		/// The project general information.
		/// </value>
		public Option ProjectGeneralInformation { get; }

		/// <summary>
		/// Gets the project solver options.
		/// </summary>
		/// <value>
		/// The project solver options.
		/// </value>
		public Option ProjectSolverOptions { get; }

		/// <summary>
		/// Gets the definitions.
		/// </summary>
		/// <value>
		/// The definitions.
		/// </value>
		public Option Definitions { get; }

		/// <summary>
		/// Gets the definitions grid.
		/// </summary>
		/// <value>
		/// The definitions grid.
		/// </value>
		public Option DefinitionsGrid { get; }

		/// <summary>
		/// Gets the definitions grid vertical.
		/// </summary>
		/// <value>
		/// The definitions grid vertical.
		/// </value>
		public Option DefinitionsGridVertical { get; }

		/// <summary>
		/// Gets the definitions grid horizontal.
		/// </summary>
		/// <value>
		/// The definitions grid horizontal.
		/// </value>
		public Option DefinitionsGridHorizontal { get; }

		/// <summary>
		/// Gets the definitions objects.
		/// </summary>
		/// <value>
		/// The definitions objects.
		/// </value>
		public Option DefinitionsObjects { get; }

		/// <summary>
		/// Gets the definitions objects plates.
		/// </summary>
		/// <value>
		/// The definitions objects plates.
		/// </value>
		public Option DefinitionsObjectsPlates { get; }

		/// <summary>
		/// Gets the definitions objects stiffener properties.
		/// </summary>
		/// <value>
		/// The definitions objects stiffener properties.
		/// </value>
		public Option DefinitionsObjectsStiffenerProperties { get; }

		/// <summary>
		/// Gets the definitions objects stiffener geometry.
		/// </summary>
		/// <value>
		/// The definitions objects stiffener geometry.
		/// </value>
		public Option DefinitionsObjectsStiffenerGeometry { get; }

		/// <summary>
		/// Gets the definitions properties.
		/// </summary>
		/// <value>
		/// The definitions properties.
		/// </value>
		public Option DefinitionsProperties { get; }

		/// <summary>
		/// Gets the definition properties concrete.
		/// </summary>
		/// <value>
		/// The definition properties concrete.
		/// </value>
		public Option DefinitionPropertiesConcrete { get; }

		/// <summary>
		/// Gets the definitions properties reinforcement.
		/// </summary>
		/// <value>
		/// The definitions properties reinforcement.
		/// </value>
		public Option DefinitionsPropertiesReinforcement { get; }

		/// <summary>
		/// Gets the definitions properties plate cracking coefficients.
		/// </summary>
		/// <value>
		/// The definitions properties plate cracking coefficients.
		/// </value>
		public Option DefinitionsPropertiesPlateCrackingCoefficients { get; }

		/// <summary>
		/// Gets the definitions properties plate design criteria.
		/// </summary>
		/// <value>
		/// The definitions properties plate design criteria.
		/// </value>
		public Option DefinitionsPropertiesPlateDesignCriteria { get; }

		/// <summary>
		/// Gets the definitions properties stiffener cracking coefficients.
		/// </summary>
		/// <value>
		/// The definitions properties stiffener cracking coefficients.
		/// </value>
		public Option DefinitionsPropertiesStiffenerCrackingCoefficients { get; }

		/// <summary>
		/// Gets the definitions properties stiffener design criteria.
		/// </summary>
		/// <value>
		/// The definitions properties stiffener design criteria.
		/// </value>
		public Option DefinitionsPropertiesStiffenerDesignCriteria { get; }

		/// <summary>
		/// Gets the definitions restraints.
		/// </summary>
		/// <value>
		/// The definitions restraints.
		/// </value>
		public Option DefinitionsRestraints { get; }

		/// <summary>
		/// Gets the definitions restraints supports.
		/// </summary>
		/// <value>
		/// The definitions restraints supports.
		/// </value>
		public Option DefinitionsRestraintsSupports { get; }

		/// <summary>
		/// Gets the definitions restraints springs.
		/// </summary>
		/// <value>
		/// The definitions restraints springs.
		/// </value>
		public Option DefinitionsRestraintsSprings { get; }

		/// <summary>
		/// Gets the definitions loads.
		/// </summary>
		/// <value>
		/// The definitions loads.
		/// </value>
		public Option DefinitionsLoads { get; }

		/// <summary>
		/// Gets the definitions loads cases.
		/// </summary>
		/// <value>
		/// The definitions loads cases.
		/// </value>
		public Option DefinitionsLoadsCases { get; }

		/// <summary>
		/// Gets the definitions loads combinations.
		/// </summary>
		/// <value>
		/// The definitions loads combinations.
		/// </value>
		public Option DefinitionsLoadsCombinations { get; }

		/// <summary>
		/// Gets the assignments.
		/// </summary>
		/// <value>
		/// The assignments.
		/// </value>
		public Option Assignments { get; }

		/// <summary>
		/// Gets the assignments nodes.
		/// </summary>
		/// <value>
		/// The assignments nodes.
		/// </value>
		public Option AssignmentsNodes { get; }

		/// <summary>
		/// Gets the assignments plates.
		/// </summary>
		/// <value>
		/// The assignments plates.
		/// </value>
		public Option AssignmentsPlates { get; }

		/// <summary>
		/// Gets the assignments stiffeners.
		/// </summary>
		/// <value>
		/// The assignments stiffeners.
		/// </value>
		public Option AssignmentsStiffeners { get; }

		/// <summary>
		/// Gets the assignments point loads.
		/// </summary>
		/// <value>
		/// The assignments point loads.
		/// </value>
		public Option AssignmentsPointLoads { get; }

		/// <summary>
		/// Gets the assignments uniform area loads.
		/// </summary>
		/// <value>
		/// The assignments uniform area loads.
		/// </value>
		public Option AssignmentsUniformAreaLoads { get; }

		/// <summary>
		/// Gets the assignments linear area loads.
		/// </summary>
		/// <value>
		/// The assignments linear area loads.
		/// </value>
		public Option AssignmentsLinearAreaLoads { get; }

		/// <summary>
		/// Gets the assignments unfiorm line loads.
		/// </summary>
		/// <value>
		/// The assignments unfiorm line loads.
		/// </value>
		public Option AssignmentsUnfiormLineLoads { get; }

		/// <summary>
		/// Gets the analytical model.
		/// </summary>
		/// <value>
		/// The analytical model.
		/// </value>
		public Option AnalyticalModel { get; }

		/// <summary>
		/// Gets the analytical model mesh.
		/// </summary>
		/// <value>
		/// The analytical model mesh.
		/// </value>
		public Option AnalyticalMesh { get; }

		/// <summary>
		/// Gets the analytical geometry.
		/// </summary>
		/// <value>
		/// The analytical geometry.
		/// </value>
		public Option AnalyticaGeometry { get; }

		/// <summary>
		/// Gets the analytical geometry plate elements.
		/// </summary>
		/// <value>
		/// The analytical geometry plate elements.
		/// </value>
		public Option AnalyticalGeometryPlateElements { get; }

		/// <summary>
		/// Gets the analytical geometry stiffener elements.
		/// </summary>
		/// <value>
		/// The analytical geometry stiffener elements.
		/// </value>
		public Option AnalyticalGeometryStiffenerElements { get; }

		/// <summary>
		/// Gets the analytical properties.
		/// </summary>
		/// <value>
		/// The analytical properties.
		/// </value>
		public Option AnalyticalProperties { get; }

		/// <summary>
		/// Gets the analytical properties plate elements.
		/// </summary>
		/// <value>
		/// The analytical properties plate elements.
		/// </value>
		public Option AnalyticalPropertiesPlateElements { get; }

		/// <summary>
		/// Gets the analytical properties stiffener elements.
		/// </summary>
		/// <value>
		/// The analytical properties stiffener elements.
		/// </value>
		public Option AnalyticalPropertiesStiffenerElements { get; }

		/// <summary>
		/// Gets the analytical loaded.
		/// </summary>
		/// <value>
		/// The analytical loaded.
		/// </value>
		public Option AnalyticalLoaded { get; }

		/// <summary>
		/// Gets the analytical loaded plate.
		/// </summary>
		/// <value>
		/// The analytical loaded plate.
		/// </value>
		public Option AnalyticalLoadedPlate { get; }

		/// <summary>
		/// Gets the analytical loaded plate uniform area loads.
		/// </summary>
		/// <value>
		/// The analytical loaded plate uniform area loads.
		/// </value>
		public Option AnalyticalLoadedPlateUniformAreaLoads { get; }

		/// <summary>
		/// Gets the analytical loaded plate linear area loads.
		/// </summary>
		/// <value>
		/// The analytical loaded plate linear area loads.
		/// </value>
		public Option AnalyticalLoadedPlateLinearAreaLoads { get; }

		/// <summary>
		/// Gets the analytical loaded stiff.
		/// </summary>
		/// <value>
		/// The analytical loaded stiff.
		/// </value>
		public Option AnalyticalLoadedStiff { get; }

		/// <summary>
		/// Gets the analytical loaded stiffener unfiorm line loads.
		/// </summary>
		/// <value>
		/// The analytical loaded stiffener unfiorm line loads.
		/// </value>
		public Option AnalyticalLoadedStiffenerUnfiormLineLoads { get; }

		/// <summary>
		/// Gets the results.
		/// </summary>
		/// <value>
		/// The results.
		/// </value>
		public Option Results { get; }

		/// <summary>
		/// Gets the results solver messages.
		/// </summary>
		/// <value>
		/// The results solver messages.
		/// </value>
		public Option ResultsSolverMessages { get; }

		/// <summary>
		/// Gets the results envelope.
		/// </summary>
		/// <value>
		/// The results envelope.
		/// </value>
		public Option ResultsEnvelope { get; }

		/// <summary>
		/// Gets the results envelope nodal displacements.
		/// </summary>
		/// <value>
		/// The results envelope nodal displacements.
		/// </value>
		public Option ResultsEnvelopeNodalDisplacements { get; }

		/// <summary>
		/// Gets the results envelope plate flexure reinforcement.
		/// </summary>
		/// <value>
		/// The results envelope plate flexure reinforcement.
		/// </value>
		public Option ResultsEnvelopePlateFlexureReinforcement { get; }

		/// <summary>
		/// Gets the results envelope wall shear.
		/// </summary>
		/// <value>
		/// The results envelope wall shear.
		/// </value>
		public Option ResultsEnvelopeWallShear { get; }

		/// <summary>
		/// Gets the results envelope wall in plane shear.
		/// </summary>
		/// <value>
		/// The results envelope wall in plane shear.
		/// </value>
		public Option ResultsEnvelopeWallInPlaneShear { get; }

		/// <summary>
		/// Gets the results envelope wall out of plane shear.
		/// </summary>
		/// <value>
		/// The results envelope wall out of plane shear.
		/// </value>
		public Option ResultsEnvelopeWallOutOfPlaneShear { get; }

		/// <summary>
		/// Gets the results envelope stiffener flexure reinforcement.
		/// </summary>
		/// <value>
		/// The results envelope stiffener flexure reinforcement.
		/// </value>
		public Option ResultsEnvelopeStiffenerFlexureReinforcement { get; }

		/// <summary>
		/// Gets the results envelope stiffener shear reinforcement.
		/// </summary>
		/// <value>
		/// The results envelope stiffener shear reinforcement.
		/// </value>
		public Option ResultsEnvelopeStiffenerShearReinforcement { get; }

		/// <summary>
		/// Gets the results envelope stiffener torsion reinforcement.
		/// </summary>
		/// <value>
		/// The results envelope stiffener torsion reinforcement.
		/// </value>
		public Option ResultsEnvelopeStiffenerTorsionReinforcement { get; }

		/// <summary>
		/// Gets the results envelope stiffener reinforcement summary.
		/// </summary>
		/// <value>
		/// The results envelope stiffener reinforcement summary.
		/// </value>
		public Option ResultsEnvelopeStiffenerReinforcementSummary { get; }

		/// <summary>
		/// Gets the results service.
		/// </summary>
		/// <value>
		/// The results service.
		/// </value>
		public Option ResultsService { get; }

		/// <summary>
		/// Gets the results service nodal displacements.
		/// </summary>
		/// <value>
		/// The results service nodal displacements.
		/// </value>
		public Option ResultsServiceNodalDisplacements { get; }

		/// <summary>
		/// Gets the results service reactions.
		/// </summary>
		/// <value>
		/// The results service reactions.
		/// </value>
		public Option ResultsServiceReactions { get; }

		/// <summary>
		/// Gets the results service sum of reactions.
		/// </summary>
		/// <value>
		/// The results service sum of reactions.
		/// </value>
		public Option ResultsServiceSumOfReactions { get; }

		/// <summary>
		/// Gets the results service plate internal forces.
		/// </summary>
		/// <value>
		/// The results service plate internal forces.
		/// </value>
		public Option ResultsServicePlateInternalForces { get; }

		/// <summary>
		/// Gets the results service stiffener internal forces.
		/// </summary>
		/// <value>
		/// The results service stiffener internal forces.
		/// </value>
		public Option ResultsServiceStiffenerInternalForces { get; }

		/// <summary>
		/// Gets the results ultimate.
		/// </summary>
		/// <value>
		/// The results ultimate.
		/// </value>
		public Option ResultsUltimate { get; }

		/// <summary>
		/// Gets the results ultimate nodal displacements.
		/// </summary>
		/// <value>
		/// The results ultimate nodal displacements.
		/// </value>
		public Option ResultsUltimateNodalDisplacements { get; }

		/// <summary>
		/// Gets the results ultimate reactions.
		/// </summary>
		/// <value>
		/// The results ultimate reactions.
		/// </value>
		public Option ResultsUltimateReactions { get; }

		/// <summary>
		/// Gets the results ultimate sum of reactions.
		/// </summary>
		/// <value>
		/// The results ultimate sum of reactions.
		/// </value>
		public Option ResultsUltimateSumOfReactions { get; }

		/// <summary>
		/// Gets the results ultimate plate internal forces.
		/// </summary>
		/// <value>
		/// The results ultimate plate internal forces.
		/// </value>
		public Option ResultsUltimatePlateInternalForces { get; }

		/// <summary>
		/// Gets the results ultimate wall cross sectional forces.
		/// </summary>
		/// <value>
		/// The results ultimate wall cross sectional forces.
		/// </value>
		public Option ResultsUltimateWallCrossSectionalForces { get; }

		/// <summary>
		/// Gets the results ultimate stiffener internal forces.
		/// </summary>
		/// <value>
		/// The results ultimate stiffener internal forces.
		/// </value>
		public Option ResultsUltimateStiffenerInternalForces { get; }

		public Option Screenshoots { get; }

		public bool SplitLongTables { get; set; }

		public string GetBookmarkName(Option option)
		{
			// The property-name map is built lazily on the first call, using reflection over every
			// public instance property of type Option. It is filled only once, so an option added
			// later through AddOption will not have a property name in this map.
			if (optionToName.Count <= 0)
			{
				foreach (var item in typeof(WallDocumentContentOptions).GetProperties(BindingFlags.Instance | BindingFlags.Public)
					.Where(a => a.PropertyType == typeof(Option)))
				{
					// A property still null at this point would make Add throw, since a Dictionary
					// key cannot be null. Once the constructor has run, every Option property
					// shown is assigned.
					var o = (Option)item.GetValue(this);
					// Two properties that returned the same instance would make Add throw on the
					// duplicate key. The constructor creates a new option for each property, so no
					// two share an instance.
					optionToName.Add(o, item.Name);
				}
			}

			// The cast assumes every option passed in is an IdentifiedOption, which is the only
			// kind AddOption creates. Any other Option subtype makes this throw
			// InvalidCastException.
			var oi = (IdentifiedOption)option;

			var name = oi.BookmarkName;

			// If the option is exposed as a public property, the property name replaces the stored
			// bookmark. For example, Cover yields "Cover" instead of "SP_COV".
			if (optionToName.TryGetValue(option, out var info))
			{
				name = info;
			}

			// A non-blank Id takes precedence over both the property name and the bookmark. The
			// fallback name is returned only for options created with a null or whitespace id,
			// such as the group headers.
			if (!string.IsNullOrWhiteSpace(oi.Id))
			{
				return oi.Id;
			}

			return name;
		}

		/// <summary>
		/// Contents is returned as the secondary option, and Cover is returned as the cover option.
		/// </summary>
		public override Option GetSecondaryOption()
			=> Contents;

		public override Option GetCoverOption()
			=> Cover;

		/// <summary>
		/// Reference equality is used, so only these exact three instances count as included.
		/// </summary>
		public override bool IsOptionIncluded(Option option)
			=> (object)option == Contents
				|| (object)option == Cover
				|| (object)option == CoverContents;

		/// <summary>
		/// This detaches the solver messages option only from the Results children. It stays in
		/// AllOptions, in the bookmark lookup, and in the property map, so FindOptionById can still
		/// return it.
		/// </summary>
		public void RemoveSolverMessages()
		{
			Results.Children.Remove(ResultsSolverMessages);
		}

		/// <summary>
		/// When isUnique is false, the id is not checked and is not recorded, so a later unique
		/// call with the same id still succeeds. Null or whitespace ids are never recorded, even
		/// when isUnique is true.
		/// </summary>
		public Option AddOption(Option parent, string id, string bookmark = null, bool isUnique = true)
		{
			if (isUnique)
			{
				// The id is recorded before the option is built, so an id is claimed as soon as
				// this check passes.
				if (!string.IsNullOrWhiteSpace(id) && !allOptionIds.Add(id))
				{
					throw new System.InvalidOperationException($"Id '{id}' already used.");
				}
			}

			var option = new IdentifiedOption(parent, id, bookmark);
			// AllOptions keeps the options in the order they were created, which is the
			// constructor order above, with parents before their children.
			allOptions.Add(option);

			// Options created with a blank bookmark are kept in AllOptions but cannot be found
			// with FindOptionById.
			if (!string.IsNullOrWhiteSpace(bookmark))
			{
				// The indexer overwrites any earlier option that has the same bookmark, so the
				// most recently added option wins.
				allIdsNew[bookmark] = option;
			}

			return option;
		}

		public Option FindOptionById(string bookmarkName)
		{
			// This returns null when no option has the given bookmark. The lookup is on the
			// bookmark string, not on the id passed to AddOption.
			return allIdsNew.GetValue(bookmarkName);
		}
	}
}
