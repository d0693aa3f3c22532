/*
 * Builds a new wall storage model with default settings for a given design code and unit system.
 * CreateBaseModel fills the model info, solver options, drafting settings and both stored unit
 * sets. CreateDefaultModel starts from that base and adds one dead load case and one ultimate and
 * one service combination that point to that case by label. It then adds a starter set of
 * materials, plate and stiffener definitions for the chosen system. The public static sizes are
 * read on each call, so changing them affects only models built afterwards.
 */
using System;
using System.Collections.Generic;

using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.AppManager;
using MeldaZa.CoreAssets.AppManager.Wall;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Localizer;

namespace App.UnitDisplay
{
    internal sealed class WallModelFactory
    {
        /// <summary>
        /// CreateSolverOptions uses the coarse size for US customary and the fine size for every
        /// other unit system. These fields are writable statics, so an assignment anywhere changes
        /// every model created after it.
        /// </summary>
        public static double FineMeshSize=0.6;
        public static double CoarseMeshSize = 2.0;
        /// <summary>
        /// CreateBaseModel writes one of these into both the vertical and horizontal edge
        /// extension. SI metric gets the metric value, and any other unit system falls to the US
        /// value.
        /// </summary>
        public static double MetricEdgeExtension = 1.0;
        public static double UsEdgeExtension = 3.5;
        public const double DefaultMaxAspectRatio=10;
        /// <summary>
        /// useForcePerArea switches both stored unit sets from GetWallUnits to
        /// GetWallUnitsWithForcePerArea. The US customary set and the SI metric set are always both
        /// filled, whatever unitSystem is, so the model holds units for either system. Neither call
        /// can throw here, because only those two systems are passed.
        /// </summary>
        public static WallStorageModel CreateBaseModel(DesignCode designCode,UnitSystem unitSystem,bool useForcePerArea=false)
        {
            WallStorageModel model=new WallStorageModel();
            // The test is against SIMetric alone, so any unit system other than SI metric takes
            // the US extension.
            double edgeExtension=((unitSystem==UnitSystem.SIMetric)?MetricEdgeExtension:UsEdgeExtension);
            model.ModelInfo.UnitSystem=unitSystem;
            model.ModelInfo.DesignCode=designCode;
            // DateTime.Now is local time, so the stamp follows the machine's time zone.
            model.ModelInfo.Date=DateTime.Now;
            model.ModelInfo.Project=Strings.StringUntitled;
            model.ModelInfo.VerticalLabelsLocation=VerticalLocation.Top;
            model.ModelInfo.HorizontalLabelsLocation=HorizontalLocation.Left;
            model.ModelInfo.VerticalLabelOrderAndType=LabelOrderAndType.LetterAscending;
            model.ModelInfo.HorizontalLabelOrderAndType=LabelOrderAndType.NumericalAscendingFromZero;
            model.ModelInfo.EdgeExtensionVertical=edgeExtension;
            model.ModelInfo.EdgeExtensionHorizontal=edgeExtension;
            // Both helpers branch on the unit system again, so the mesh size, snap spacing and
            // grid spacing match the edge extension chosen above.
            model.SolverOptions=CreateSolverOptions(unitSystem);
            model.DraftingSettings=CreateDraftingSettings(unitSystem);
            model.EnglishUnits=((!useForcePerArea)?WallUnitsFactory.GetWallUnits(UnitSystem.USCustomary):WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.USCustomary));
            model.MetricUnits=((!useForcePerArea)?WallUnitsFactory.GetWallUnits(UnitSystem.SIMetric):WallUnitsFactory.GetWallUnitsWithForcePerArea(UnitSystem.SIMetric));
            return model;
        }
        public static WallStorageModel CreateDefaultModel(DesignCode designCode,UnitSystem unitSystem)
        {
            // The base model must exist before the steps below, because they add to its definition
            // lists.
            WallStorageModel wallStorageModel=CreateBaseModel(designCode,unitSystem);
            // The label "A" is what both default combinations refer to. The case therefore has to
            // be added with this exact label, and renaming it here alone leaves the combinations
            // pointing at a missing case.
            wallStorageModel.LoadCaseDefinitions.Add(new LoadCaseDefinition("A","DL",isSelfWeightIncluded:true,LoadCaseType.Dead));
            AddDefaultLoadCombinations(wallStorageModel);
            // There is no default branch. A unit system other than these two gets no exception,
            // but it also gets no material, plate, support, spring or stiffener definitions.
            switch (unitSystem)
            {
            case UnitSystem.USCustomary:
                AddUsCustomaryDefinitions(wallStorageModel);
                break;
            case UnitSystem.SIMetric:
                AddSiMetricDefinitions(wallStorageModel);
                break;
            }
            return wallStorageModel;
        }
        internal static SolverOptions CreateSolverOptions(UnitSystem unitSystem)
        {
            // The mesh size is the only unit-dependent value here. The other options are the same
            // for both systems.
            return new SolverOptions
            {
                MaximumMeshSize= ((unitSystem == UnitSystem.USCustomary) ? CoarseMeshSize : FineMeshSize),
                MaxAllowedAspectRatio=10,
                IncludeSecondOrderEffects=true,
                RunOption=RunOption.AnalysisAndDesign,
                MaxAllowedOutOfPlaneDeflectionType=MaxAllowedOutOfPlaneDeflectionType.Disabled,
                NumberOfSegmentsInCircle=36,
                UserDefinedMaxAllowedOutOfPlaneDeflection=279.4,
                CheckConcreteShearStrength=CheckConcreteShearStrength.Disabled
            };
        }
        /// <summary>
        /// Applies the drafting defaults to a fresh instance, so callers get the same values
        /// whether they use this method or CreateBaseModel.
        /// </summary>
        public static DraftingSettings CreateDraftingSettings(UnitSystem unitSystem)
        {
            DraftingSettings draftingSettings = new DraftingSettings();
            ApplyDraftingDefaults(draftingSettings, unitSystem);
            return draftingSettings;
        }
        /// <summary>
        /// Later definitions link to earlier ones through the Label read at index 0 or 1 of those
        /// lists, so these adds must stay in this order. The indexes name the entries added here
        /// only if the lists were empty when this method began.
        /// </summary>
        private static void AddSiMetricDefinitions(WallStorageModel model)
        {
            model.ConcreteDefinitions.Add(new ConcreteDefinition("C25",25,2400,25278.73,0.2,false));
            model.ReinforcementDefinitions.Add(new ReinforcementDefinition("Gr420",420,200000));
            model.PlateDesignCriteriaDefinitions.Add(new PlateDesignCriteriaDefinition("Plt-200_1C#10",Courtains.One,allowOneCourtainInThickWalls:false,0.2,0.12,8,8,allowMinimumRatioBelowCode: false,95.25,104.75,0,0));
            model.PlateCrackingCoefficientDefinitions.Add(new PlateCrackingCoefficientDefinition("PCC1",1,0.7,1,0.35));
            // The plate ties together the concrete, reinforcement, design criteria and cracking
            // coefficient added above, each by its first entry's label.
            model.PlateDefinitions.Add(new PlateDefinition("Plt-200",200,model.ConcreteDefinitions[0].Label,model.ReinforcementDefinitions[0].Label,model.PlateDesignCriteriaDefinitions[0].Label,model.PlateCrackingCoefficientDefinitions[0].Label));
            model.SupportDefinitions.Add(new SupportDefinition("Fixed",dx: true,dy: true,dz: true,rx: true,ry: true,rz: true));
            model.SpringDefinitions.Add(new SpringDefinition("Spr1",1,1,1,1,1,1));
            model.StiffenerCrackingCoefficientDefinitions.Add(new StiffenerCrackingCoefficientDefinition("SCC1",1,0.35,0.35,0.35));
            model.StiffenerDesignCriteriaDefinitions.Add(new StiffenerDesignCriteriaDefinition("RECT10M",StiffenerReinforcementLayout.Rectangular,54.25,54.25,44.75,44.75,0.33,8));
            // The circular criteria goes in second, so it sits at index 1, where C300 below looks
            // for it.
            model.StiffenerDesignCriteriaDefinitions.Add(new StiffenerDesignCriteriaDefinition("CIRC10M",StiffenerReinforcementLayout.Circular,54.25,0,44.75,0,0.33,8));
            // The rectangular section R300x300 takes design criteria index 0, the rectangular
            // layout. The round C300 on the next line takes index 1, the circular one.
            model.StiffenerDefinitions.Add(new StiffenerDefinition("R300x300",model.ConcreteDefinitions[0].Label,model.ReinforcementDefinitions[0].Label,model.StiffenerDesignCriteriaDefinitions[0].Label,model.StiffenerCrackingCoefficientDefinitions[0].Label,StiffenerSectionType.Rectangle,300,300,StiffenerFlangeProjection.AtTheMiddle,0,0,0,0));
            model.StiffenerDefinitions.Add(new StiffenerDefinition("C300",model.ConcreteDefinitions[0].Label,model.ReinforcementDefinitions[0].Label,model.StiffenerDesignCriteriaDefinitions[1].Label,model.StiffenerCrackingCoefficientDefinitions[0].Label,StiffenerSectionType.Round,300,300,StiffenerFlangeProjection.AtTheMiddle,0,0,0,0));
        }
        /// <summary>
        /// Has the same shape and add order as AddSiMetricDefinitions, with US customary values and
        /// labels. The same index-0 and index-1 label lookups apply, so the same ordering rule
        /// holds.
        /// </summary>
        private static void AddUsCustomaryDefinitions(WallStorageModel model)
        {
            model.ConcreteDefinitions.Add(new ConcreteDefinition("C4", 4.0, 
                150, 3834.25, 0.2, isPrecast: false));
            model.ReinforcementDefinitions.Add(new ReinforcementDefinition("Gr60", 
                60, 29000));

            model.PlateDesignCriteriaDefinitions.Add(new PlateDesignCriteriaDefinition("Plt-8_1C#4",
                Courtains.One, allowOneCourtainInThickWalls: false, 
                0.2, 0.12, 8, 8, 
                allowMinimumRatioBelowCode: false,
                3.75, 4.25, 0,0));
            model.PlateCrackingCoefficientDefinitions.Add(new PlateCrackingCoefficientDefinition("PCC1",1,0.7,1,0.35));
            // The 8 here is in the same position as the 200 of the SI plate, with values for US
            // customary units.
            model.PlateDefinitions.Add(new PlateDefinition("Plt-8",8,
                model.ConcreteDefinitions[0].Label, model.ReinforcementDefinitions[0].Label, 
                model.PlateDesignCriteriaDefinitions[0].Label, model.PlateCrackingCoefficientDefinitions[0].Label));

            model.SupportDefinitions.Add(new SupportDefinition("Fixed",true,true,true,true,true,true));
            model.SpringDefinitions.Add(new SpringDefinition("Spr1",1,1,1,1,1,1));
            model.StiffenerCrackingCoefficientDefinitions.Add(new StiffenerCrackingCoefficientDefinition("SCC1",1,0.35,0.35,0.35));
            model.StiffenerDesignCriteriaDefinitions.Add(new StiffenerDesignCriteriaDefinition("RECT#4",StiffenerReinforcementLayout.Rectangular,2.25,2.25,1.75,1.75,0.33,8));
            model.StiffenerDesignCriteriaDefinitions.Add(new StiffenerDesignCriteriaDefinition("CIRC#4",StiffenerReinforcementLayout.Circular,2.25,0,1.75,0,0.33,8));
            model.StiffenerDefinitions.Add(new StiffenerDefinition("R12x12",model.ConcreteDefinitions[0].Label,model.ReinforcementDefinitions[0].Label,model.StiffenerDesignCriteriaDefinitions[0].Label,model.StiffenerCrackingCoefficientDefinitions[0].Label, StiffenerSectionType.Rectangle,12,12,StiffenerFlangeProjection.AtTheMiddle,0,0,0,0));
            // Looks up index 1 of the stiffener design criteria, which is the circular "CIRC#4"
            // added just above.
            model.StiffenerDefinitions.Add(new StiffenerDefinition("C12",model.ConcreteDefinitions[0].Label,model.ReinforcementDefinitions[0].Label,model.StiffenerDesignCriteriaDefinitions[1].Label,model.StiffenerCrackingCoefficientDefinitions[0].Label,StiffenerSectionType.Round,12,12,StiffenerFlangeProjection.AtTheMiddle,0,0,0,0));
        }
        /// <summary>
        /// Each combination holds a single coefficient on load case "A". These combinations depend
        /// on that case existing, which CreateDefaultModel ensures by adding it first.
        /// </summary>
        private static void AddDefaultLoadCombinations(WallStorageModel model)
        {
            // The ultimate combination scales case "A" by 1.4. The service combination below uses
            // 1.0, so it takes the case unscaled.
            model.UltimateLoadCombinations.Add(new LoadCombinationDefinition("U1",new List<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions.LoadCaseCoefficient>{new LoadCaseCoefficient("A",1.4)}));
            model.ServiceLoadCombinations.Add(new LoadCombinationDefinition("S1",
                new List<LoadCaseCoefficient>{new LoadCaseCoefficient("A",1.0)}));
        }
        /// <summary>
        /// num is the snap spacing and num2 is the drawing grid spacing. For US customary they are
        /// 1 and 2, and for any other system 0.5 and 1, so the grid spacing is twice the snap
        /// spacing in both cases.
        /// </summary>
        private static void ApplyDraftingDefaults(DraftingSettings settings,UnitSystem unitSystem)
        {
            double num=((unitSystem==UnitSystem.USCustomary)?1:0.5);
            double num2=((unitSystem==UnitSystem.USCustomary)?2:1);
            settings.SnappingSettings.SnapSpacingX=num;
            settings.SnappingSettings.SnapSpacingY=num;
            settings.DrawingGridSettings.SpacingX=num2;
            settings.DrawingGridSettings.SpacingY=num2;
            settings.DrawingGridSettings.GridEnabled=true;
            settings.SnappingSettings.ObjectSnappingEnabled=true;
            settings.StatusBarSettings.FloatingPointPrecision=2;
            settings.StatusBarSettings.FootInchPrecision=32;
            settings.StatusBarSettings.ShowCoordinates=true;
            // X and Y spacing were set to the same value above, which agrees with these
            // equal-spacing flags.
            settings.SnappingSettings.EqualXAndYSpacing=true;
            settings.DrawingGridSettings.EqualXAndYSpacing=true;
            settings.DynamicInputSettings.Enabled=true;
            settings.DynamicInputSettings.ShowPrompt=true;
            settings.DynamicInputSettings.ShowInputBoxes=true;
            settings.SnappingSettings.SnapStructuralGrid=true;
            settings.SnappingSettings.SnapDrawingGrid=true;
            settings.SnappingSettings.SnapObjects=true;
            settings.SnappingSettings.SnapObjectsCentroid=true;
            settings.SnappingSettings.SnapIntersection=true;
            settings.SnappingSettings.SnapSmartGuides=true;
        }
    }
}
