/*
 * Turns the in-memory wall Model into calls on two engines. BuildAnalysisModel loads an
 * AnalysisSolver in a fixed order: units and options, grid rows, nodes, plates, stiffeners,
 * supports, springs, loads, then combinations with their case factors. It also asks the design
 * engine for concrete modulus parameters for each plate through
 * calculateConcreteElasticModulusParameters. ValidateModelInputs sends a different,
 * design-oriented set of plate, stiffener and combination data to an IWallDesignEngine. Both
 * methods stop and return false at the first engine call that returns 1, and return true only
 * after every call has returned something else.
 */
using EngineSupport;
using FeaAnalysis;
using MeldaZa.CoreAssets.Engine.Wall.Common;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using System;
using System.Linq;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.Business
{
    internal static class AnalysisModelBuilder
    {
        private const byte METRIC_UNIT = 0;
        private const byte ENGLISH_UNIT = 1;

        /// <summary>
        /// Passed unchanged as the third setModelOptions argument in BuildAnalysisModel, and as the
        /// second setModelOptions argument and the last setStiffener argument in
        /// ValidateModelInputs.
        /// </summary>
        private const byte F11 = 0;

        /// <summary>
        /// Number of load-case factors written per combination, so case numbers run from 1 to 6;
        /// this matches the 6 given to setNumberOfLoadCases.
        /// </summary>
        private const Int16 P11 = 6;

        /// <summary>
        /// Gets the modulus multiplier and exponent for one concrete from the design engine. It
        /// returns 1 only when the engine returns 1 and 0 otherwise. The out values are preset to 1
        /// and 0 because they go on as ref arguments, and those values stand unless the engine
        /// writes new ones.
        /// </summary>
        private static byte calculateConcreteElasticModulusParameters(IWallDesignEngine engine, DesignCodes code, bool isMetric,
            float unitWeight, float compressiveStrength, bool IsPrecast, out float multiplier, out float exponent)
        {
            multiplier = 1f;
            exponent = 0;

            // Accepts codes strictly above Undefined up to and including ACI14 in enum order; any
            // other code throws UnrecognizedCode instead of returning a status.
            if (code > DesignCodes.Undefined && code <= DesignCodes.ACI14)
            {
                // Units are set before every query, so the parameters come back in the UI unit
                // system; Convert.ToByte turns true into 1 and false into 0.
                engine.setEngineUnits(Convert.ToByte(isMetric));

                if (engine.getCodeConcreteModulusParameters(unitWeight, compressiveStrength, Convert.ToByte(IsPrecast), ref multiplier, ref exponent) == 1)
                {
                    return 1;
                }
            }
            else
            {
                throw new EngineException(EngineExceptionCode.UnrecognizedCode, "Unrecognized code");
            }

            return 0;
        }

        /// <summary>
        /// Returns false as soon as any solver call returns 1, which leaves the solver partly
        /// filled. It returns true after the last combination factor is written. Any exception,
        /// such as a failed lookup through an index stored on an element, is rethrown as
        /// ErrorBuildingAnalysisModel and carries the current errorContext.
        /// </summary>
        internal static bool BuildAnalysisModel(Model m, AnalysisSolver eIn, IWallDesignEngine eOut)
        {
            string errorContext = ""; // string to get information from last method

            try
            {
                // Called before anything else, so the model is always sent to a cleared solver.
                eIn.clearAnalysisModel();

                // errorContext is updated before each stage, so the catch block can report which
                // stage was running when something threw.
                errorContext = "Error retrieving units";
                var verifiedCode = m.Options.DesignOptions.DesignCode;
                var wallShearDesign = m.Options.DesignOptions.WallShearDesign;
                var includeSelfWeight = m.Options.AnalysisOptions.IncludeSelfWeightWithCaseA;

                var result = eIn.setEngineUnits(Convert.ToByte(m.Options.EnvironmentOptions.MetricUnitForUI));

                if (result == 1) { return false; }

                // The shear design setting and the design code are sent as their numeric enum
                // values, and F11 fills the third slot.
                result = eIn.setModelOptions(Convert.ToByte(m.Options.DesignOptions.IncludeSecondOrderEffect),
                    Convert.ToByte(m.Options.DesignOptions.WallShearDesign), F11, Convert.ToByte(m.Options.DesignOptions.DesignCode));
                if (result == 1) { return false; }

                errorContext = "Error retrieving number of rows";
                int numberOfGridRows = m.Rows.Count;
                result = eIn.setNumberOfGridRows(numberOfGridRows);
                if (result == 1) { return false; }

                // Store row coordinates
                errorContext = "Error retrieving row coordinate";
                for (int i = 0; i < numberOfGridRows; i++)
                {
                    // Solver numbering is 1-based, so model row i goes to slot i + 1; the first
                    // row becomes 1. Nodes, plates, stiffeners, supports and springs follow the
                    // same shift below.
                    result = eIn.setCoordinatesOfGridRow(i + 1, m.Rows[i]);
                    if (result == 1) { return false; }
                }

                // Store points
                errorContext = "Error retrieving number of nodes";
                int numberOfNodes = m.Nodes.Count;
                result = eIn.setNumberOfNodes(numberOfNodes);
                if (result == 1) { return false; }

                // Store nodes
                errorContext = "Error retrieving node coordinates";
                for (int i = 0; i < numberOfNodes; i++)
                {
                    Node node = m.Nodes[i];
                    result = eIn.setCoordinatesOfStructureNode(i + 1, node.X, node.Y);
                    if (result == 1) { return false; }
                }

                // Store the number of plate elements
                errorContext = "Error retrieving number of plate elements";
                int numberOfPlateElements = m.AreaElements.Count;
                result = eIn.setNumberOfPlates(numberOfPlateElements);
                if (result == 1) { return false; }

                // Store the plate element properties
                if (numberOfPlateElements > 0)
                {
                    errorContext = "Error retrieving plate element properties";
                    for (int i = 0; i < numberOfPlateElements; i++)
                    {
                        AreaElement pla = m.AreaElements[i];
                        ConcreteMaterial mtc = m.ConcreteMaterials[pla.ConcreteMaterialIndex];
                        SteelMaterial mts = m.SteelMaterials[pla.SteelMaterialIndex];
                        // A cracking index of -1 means the plate has no cracking coefficients; the
                        // four stiffness factors passed to setPlate then default to 1.
                        PlateCrackingCoefficient ccp = pla.CrackingCoefficientIndex > -1 ? m.PlateCrackingCoefficients[pla.CrackingCoefficientIndex] : null;
                        PlateDesignCriteria cdp = m.PlateDesignCriteria[pla.DesignCriteriaIndex];
                        float multiplier, exponent;
                        float firstCover, secondCover;
                        // Without shear design (No) the engine is not asked, and the neutral pair 1
                        // and 0 is sent.
                        if (wallShearDesign != DesignOptions.WallShearDesigns.No)
                        {
                             // Any shear design option other than No asks the design engine. That
                             // call throws UnrecognizedCode when the code falls outside the
                             // accepted range, and the catch block then wraps that exception.
                             result = calculateConcreteElasticModulusParameters(eOut, verifiedCode, m.Options.EnvironmentOptions.MetricUnitForUI, mtc.UnitWeight, mtc.CompressiveStrength, mtc.IsPrecast, out multiplier, out exponent);
                        }
                        else
                        {
                            multiplier = 1f;
                            exponent = 0f;
                        }
                        // On the No path, result still holds the last successful
                        // value, so this check passes.
                        if (result == 1) { return false; }

                        // Both branches yield CoverToYReinforcement, so the first cover is the
                        // same for one curtain or two.
                        firstCover = (cdp.CurtainsNumber == 1) ? cdp.CoverToYReinforcement : cdp.CoverToYReinforcement;
                        // With one curtain, the second cover is measured from the opposite face:
                        // thickness 200 and cover 50 give 150. With two curtains,
                        // CoverToYReinforcement2 is sent as given.
                        secondCover = (cdp.CurtainsNumber == 1) ? pla.Thickness - cdp.CoverToYReinforcement : cdp.CoverToYReinforcement2;

                        // The four corner node indices are shifted to 1-based in the order
                        // bottom-left, bottom-right, top-right, top-left. The modulus multiplier
                        // and exponent from above travel with the plate.
                        result = eIn.setPlate(i + 1,
                            pla.BottomLeftNodeIndex + 1, pla.BottomRightNodeIndex + 1, pla.TopRightNodeIndex + 1, pla.TopLeftNodeIndex + 1,
                            pla.Thickness, mtc.YoungModulus, mtc.PoissonRatio, mtc.UnitWeight,
                            ccp != null ? ccp.InPlaneService : 1f, ccp != null ? ccp.OutOfPlaneService : 1f, ccp != null ? ccp.InPlaneUltimate : 1f, ccp != null ? ccp.OutOfPlaneUltimate : 1f,
                            firstCover, secondCover, mtc.CompressiveStrength, multiplier, exponent, mts.YieldStrength);
                        if (result == 1) { return false; }
                    }
                }

                // Store the number of stiffener elements
                errorContext = "Error retrieving number of stiffener elements";
                int numberOfStiffenerElements = m.LineElements.Count;
                result = eIn.setNumberOfStiffeners(numberOfStiffenerElements);
                if (result == 1) { return false; }

                // Store the stiffener element properties
                if (numberOfStiffenerElements > 0)
                {
                    errorContext = "Error retrieving stiffener element properties";
                    for (int i = 0; i < numberOfStiffenerElements; i++)
                    {
                        LineElement stf = m.LineElements[i];
                        StiffenerSection stn = m.StiffenerSections[stf.SectionIndex];
                        ConcreteMaterial mtc = m.ConcreteMaterials[stf.ConcreteMaterialIndex];
                        SteelMaterial mts = m.SteelMaterials[stf.SteelMaterialIndex];
                        StiffenerCrackingCoefficient ccs = stf.CrackingCoefficientIndex > -1 ? m.StiffenerCrackingCoefficients[stf.CrackingCoefficientIndex] : null;
                        StiffenerDesignCriteria cds = m.StiffenerDesignCriteria[stf.DesignCriteriaIndex];

                        // The section type enum is cast to byte, and absent cracking coefficients
                        // default to 1, the same as for plates.
                        result = eIn.setStiffener(i + 1, stf.StartNodeIndex + 1, stf.EndNodeIndex + 1, (byte)stn.SectionType, stn.WebHeight, stn.WebWidth, mtc.YoungModulus, mtc.PoissonRatio, mtc.UnitWeight,
                            stn.Area, stn.Ix, stn.Iy, stn.Iz,
                            ccs != null ? ccs.AreaCoefficient : 1f, ccs != null ? ccs.TorsionCoefficient : 1f, ccs != null ? ccs.YInertiaCoefficient : 1f, ccs != null ? ccs.ZInertiaCoefficient : 1f);
                        if (result == 1) { return false; }
                    }
                }

                // Restrained points
                errorContext = "Error retrieving number of supports";
                int numberOfSupports = m.RestrainedNodeAssignments.Count;
                result = eIn.setNumberOfPointSupport(numberOfSupports);
                if (result == 1) { return false; }

                if (numberOfSupports > 0)
                {
                    errorContext = "Error retrieving support properties";
                    for (int i = 0; i < numberOfSupports; i++)
                    {
                        RestrainedNodeAssignment rnm = m.RestrainedNodeAssignments[i];
                        // Each of the six restraint flags becomes 1 when restrained and 0 when
                        // free.
                        result = eIn.setPointSupport(i + 1, rnm.NodeIndex + 1,
                            Convert.ToByte(rnm.Dx), Convert.ToByte(rnm.Dy), Convert.ToByte(rnm.Dz),
                            Convert.ToByte(rnm.Rx), Convert.ToByte(rnm.Ry), Convert.ToByte(rnm.Rz));
                        if (result == 1) { return false; }
                    }
                }

                // Spring
                errorContext = "Error retrieving number of springs";
                int numberOfSprings = m.PointSpringAssignments.Count;
                result = eIn.setNumberOfSprings(numberOfSprings);
                if (result == 1) { return false; }

                if (numberOfSprings > 0)
                {
                    errorContext = "Error retrieving spring properties";
                    for (int i = 0; i < numberOfSprings; i++)
                    {
                        PointSpringAssignment psm = m.PointSpringAssignments[i];
                        // The assignment gives the node, and the referenced PointSpring gives the
                        // six stiffness values.
                        PointSpring sp = m.PointSprings[psm.PointSpringIndex];

                        result = eIn.setSpring(i + 1, psm.NodeIndex + 1, sp.Dx, sp.Dy, sp.Dz, sp.Rx, sp.Ry, sp.Rz);
                        if (result == 1) { return false; }
                    }
                }

                // Loads

                errorContext = "Error retrieving number of load cases";
                // Always six load cases, the same count P11 uses for the factor loop. The second
                // argument is 1 when self weight is to be included with case A.
                result = eIn.setNumberOfLoadCases(6, Convert.ToByte(includeSelfWeight));    // We hard code these values
                if (result == 1) { return false; }

                errorContext = "Error retrieving number of loads";
                // These counts only decide whether each loop runs; no per-type load count is sent
                // to the solver.
                int numberOfPointLoads = m.PointLoadAssignments.Count;
                int numberOfLineLoads = m.LineLoadAssignments.Count;
                int numberOfAreaLoads = m.AreaLoadAssignments.Count;

                if (numberOfPointLoads > 0)
                {
                    errorContext = "Error retrieving point loads";
                    for (int i = 0; i < numberOfPointLoads; i++)
                    {
                        PointLoadAssignment pf = m.PointLoadAssignments[i];
                        // Load cases are 0-based in the model and 1-based in the solver, so model
                        // case 0 becomes case 1; the sum is cast to short for the call.
                        result = eIn.setPointLoad((short)(pf.LoadCase + 1), pf.NodeIndex + 1, pf.Load.Px, pf.Load.Py, pf.Load.Pz, pf.Load.Mx, pf.Load.My, pf.Load.Mz, pf.Eccentricity);
                        if (result == 1) { return false; }
                    }
                }

                if (numberOfLineLoads > 0)
                {
                    errorContext = "Error retrieving line loads";
                    for (int i = 0; i < numberOfLineLoads; i++)
                    {
                        LineLoadAssignment lf = m.LineLoadAssignments[i];
                        result = eIn.setLineLoad((short)(lf.LoadCase + 1), lf.StartNodeIndex + 1, lf.EndNodeIndex + 1, lf.Px, lf.Py, lf.Pz, lf.Eccentricity);
                        if (result == 1) { return false; }
                    }
                }

                if (numberOfAreaLoads > 0)
                {
                    errorContext = "Error retrieving area loads";
                    for (int i = 0; i < numberOfAreaLoads; i++)
                    {
                        AreaLoadAssignment sf = m.AreaLoadAssignments[i];
                        // Area loads point at a plate element, shifted to 1-based, rather than at
                        // nodes.
                        result = eIn.setSurfaceLoad((short)(sf.LoadCase + 1), sf.PlateElementIndex + 1, sf.Px, sf.Py, sf.Pz);
                        if (result == 1) { return false; }
                    }
                }

                // Load combinations
                errorContext = "Error retrieving number of load combinations";
                int numberOfLoadCombinations = m.LoadCombinations.Count;
                // Combinations whose load level is neither Service nor Ultimate count toward the
                // total but toward neither sub-count.
                int numberOfServiceCombinations = m.LoadCombinations.Count(x => x.LoadLevel == LoadLevel.Service);
                int numberOfUltimateCombinations = m.LoadCombinations.Count(x => x.LoadLevel == LoadLevel.Ultimate);

                result = eIn.setNumberOfLoadCombinations((short)numberOfLoadCombinations, (short)numberOfServiceCombinations, (short)numberOfUltimateCombinations);
                if (result == 1) { return false; }

                for (Int16 i = 0; i < numberOfLoadCombinations; i++)
                {
                    LoadCombination c = m.LoadCombinations[i];

                    // The combination's load level is sent as its numeric enum value.
                    result = eIn.setNumberOfCases((Int16)(i + 1), (byte)c.LoadLevel);
                    if (result == 1) { return false; }

                    for (Int16 j = 0; j < P11; j++)
                    {
                        // Every combination writes all six factors, and a case missing from
                        // Factors gets 0. For example, a combination that lists only case 0 at 1.4
                        // sends 1.4 and then five zeros.
                        if (!c.Factors.TryGetValue((LoadCases)j, out var factor))
                        {
                            factor = 0;
                        }

                        result = eIn.setLoadCaseFactor((Int16)(i + 1), (Int16)(j + 1), (float)factor);
                        if (result == 1) { return false; }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // The message names the stage reached, for example "Error retrieving point loads",
                // and the caught exception is kept as the inner exception.
                var errorDescription = "Error while building analysis model: " + errorContext;
                throw new EngineException(EngineExceptionCode.ErrorBuildingAnalysisModel, errorDescription, ex);
            }
        }

        /// <summary>
        /// Sends design inputs to the given engine and returns false at the first call that returns
        /// 1. Unlike BuildAnalysisModel, it wraps no exceptions, so lookup failures propagate as
        /// they are. An unrecognized code throws UnrecognizedCode before any engine call is made.
        /// </summary>
        internal static bool ValidateModelInputs(Model m, IWallDesignEngine engine)
        {
            string errorContext = ""; // string to get information from last method

            var verifiedCode = m.Options.DesignOptions.DesignCode;
            var wallShearDesign = m.Options.DesignOptions.WallShearDesign;
            var includeSecondOrderEffect = m.Options.DesignOptions.IncludeSecondOrderEffect;

            // Uses the same accepted range as calculateConcreteElasticModulusParameters: above
            // Undefined up to ACI14.
            if (verifiedCode > DesignCodes.Undefined && verifiedCode <= DesignCodes.ACI14)
            {
                var result = engine.setEngineUnits(Convert.ToByte(m.Options.EnvironmentOptions.MetricUnitForUI));

                if (result == 1) return false;

                // This overload takes only the shear design setting and F11, not the design code.
                result = engine.setModelOptions(Convert.ToByte(wallShearDesign), F11);

                if (result == 1) return false;

                int numberOfStructureNodes = m.Nodes.Count;
                // Only the node count is sent here; no node coordinates go to the design engine.
                result = engine.setNumberOfNodes(numberOfStructureNodes);

                if (result == 1) return false;

                int numberOfPlateElements = m.AreaElements.Count;
                result = engine.setNumberOfPlates(numberOfPlateElements);

                if (result == 1) return false;

                if (numberOfPlateElements > 0)
                {
                    for (int k = 0; k < numberOfPlateElements; k++)
                    {
                        AreaElement p = m.AreaElements[k];
                        ConcreteMaterial mtc = m.ConcreteMaterials[p.ConcreteMaterialIndex];
                        SteelMaterial mts = m.SteelMaterials[p.SteelMaterialIndex];
                        PlateDesignCriteria cdp = m.PlateDesignCriteria[p.DesignCriteriaIndex];

                        // Each plate goes with its material strengths, its minimum and maximum
                        // reinforcement ratios, its curtain settings and all four covers, but with
                        // no corner nodes. The curtain count and flags are sent as bytes.
                        result = engine.setPlate(k + 1, p.Thickness, mtc.CompressiveStrength, mtc.YoungModulus, mtc.UnitWeight,
                            Convert.ToByte(mtc.IsPrecast), mts.YieldStrength, mts.YoungModulus,
                            cdp.MinRatioOfHorizontalReinforcement, cdp.MaxRatioOfHorizontalReinforcement,
                            cdp.MinRatioOfVerticalReinforcement, cdp.MaxRatioOfVerticalReinforcement,
                            (byte)cdp.CurtainsNumber, Convert.ToByte(cdp.OneCurtainInThickWalls), Convert.ToByte(cdp.AllowMinimumBelowCode),
                            cdp.CoverToXReinforcement, cdp.CoverToYReinforcement, cdp.CoverToXReinforcement2, cdp.CoverToYReinforcement2);

                        if (result == 1) return false;
                    }
                }

                int numberOfStiffenerElements = m.LineElements.Count;
                result = engine.setNumberOfStiffeners(numberOfStiffenerElements);

                if (result == 1) return false;

                if (numberOfStiffenerElements > 0)
                {
                    for (int k = 0; k < numberOfStiffenerElements; k++)
                    {
                        LineElement l = m.LineElements[k];
                        StiffenerSection s = m.StiffenerSections[l.SectionIndex];
                        ConcreteMaterial mtc = m.ConcreteMaterials[l.ConcreteMaterialIndex];
                        SteelMaterial mts = m.SteelMaterials[l.SteelMaterialIndex];
                        StiffenerCrackingCoefficient ccs = l.CrackingCoefficientIndex > -1 ? m.StiffenerCrackingCoefficients[l.CrackingCoefficientIndex] : null;
                        StiffenerDesignCriteria cds = m.StiffenerDesignCriteria[l.DesignCriteriaIndex];

                        // Stiffener geometry here includes the projection and both flanges, along
                        // with reinforcement limits, the arrangement and four covers; F11 fills
                        // the last argument.
                        result = engine.setStiffener(k + 1, (byte)s.SectionType, (byte)s.Projection, s.WebHeight, s.WebWidth,
                            s.LeftFlangeWidth, s.LeftFlangeThickness, s.RightFlangeWidth, s.RightFlangeThickness,
                            mtc.CompressiveStrength, Convert.ToByte(mtc.IsPrecast), mtc.UnitWeight, mts.YieldStrength, mts.YoungModulus,
                            cds.MinRatioOfReinforcement, cds.MaxRatioOfReinforcement, (byte)cds.ReinforcementArrangement,
                            cds.LongitudinalLeftRightCover, cds.LongitudinalTopBottomCover, cds.TransverseLeftRightCover, cds.TransverseTopBottomCover, F11);

                        if (result == 1) return false;
                    }
                }

                // Gives the same total as the list's Count property; the short cast matches the
                // Int16 numbering used in the loop below.
                Int16 numberOfLoadCombinations = (short)m.LoadCombinations.Count();
                result = engine.setNumberOfLoadCombinations(numberOfLoadCombinations);

                if (result == 1) return false;

                for (Int16 k = 0; k < numberOfLoadCombinations; k++)
                {
                    // Only each combination's load level is sent; load factors are written only in
                    // BuildAnalysisModel.
                    result = engine.setNumberOfCases((Int16)(k + 1), Convert.ToByte(m.LoadCombinations[k].LoadLevel));

                    if (result == 1) return false;
                }
                return true;
            }
            else
            {
                // Set only to supply the message for the exception thrown next.
                errorContext = "Unrecognized code";
                throw new EngineException(EngineExceptionCode.UnrecognizedCode, errorContext);
            }
        }
    }
}
