/*
 * Sits between callers and the engine. Count setters allocate the 1-based SharedState input
 * arrays, and per-item setters convert values to reference units and store them. RunDesign runs
 * Optimizer either directly or inside the progress window, and getters copy results back,
 * rescaling lengths and areas by the unit choice. Call order matters. SetEngineUnits should come
 * first, because it restores the code constants and the unit choice the setters scale by. Each
 * SetNumberOf call must precede its item setter, since it creates the arrays the setter
 * range-checks against. Results stay in SharedState between calls and can be saved and restored
 * through WriteResults and LoadResults, which share one tagged binary layout.
 */
#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Support;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace Analysis.Design
{
    /// <summary>
    /// The ACI 318-08 design engine behind Aci08WallDesignService: every facade member forwards
    /// here. Inputs are stored 1-based in SharedState and taken in the units chosen by SetEngineUnits
    /// (metric: kN, m, kN/m2 and kN/m3; otherwise kip, ft, kip/ft2 and kip/ft3); the design itself
    /// works in lb, in and psi. Members return 0 on success and 1 on error.
    /// </summary>
    internal static class Notifier
    {
        /// <summary>
        /// Written at the start of every results file and compared on load. A file that does not
        /// start with it is rejected before any state changes.
        /// </summary>
        private const string ResultsFileTag = "Analysis.Design.wall0053";

        private static void ReportError(string message)
        {
            App.Support.LegacyEngineState.ThrowLegacyError(message);
        }

        /// <summary>
        /// Runs the design over the analysis results of the input's solver, in the progress window
        /// when showForms is set. A failed or cancelled run leaves the design status at 0.
        /// </summary>
        public static byte RunDesign(bool showForms, DesignInput input)
        {
            // Clears the flags of a previous run so that an old cancel (RunState 2) or an old
            // message does not carry over.
            SharedState.ResultCode = 0;
            SharedState.ErrorText = "";
            SharedState.RunState = 0;
            SharedState.DisplayActive = 0;
            SharedState.Solver = input.Solver;
            // With the window, the run happens in the form's Activated handler, which also sets
            // ResultCode, and ShowDialog returns after the form closes itself. Without the window,
            // the run happens here and ResultCode becomes 1 only on a 0 return.
            if (showForms)
            {
                FormHolder.ResetDesignForm();
                FormHolder.frmDesign.ShowDialog();
            }
            else if (Optimizer.RunDesign(input) == 0)
            {
                SharedState.ResultCode = 1;
            }
            // Only a failed run that left a message posts it. A cancel leaves ErrorText empty,
            // because WaitWhileSuspended clears it and Optimizer.RunDesign does not fill it when
            // RunState is 2, so nothing is posted. The method returns 0 in every case; callers
            // read the outcome with GetDesignStatus.
            if (SharedState.ResultCode == 0 && !string.IsNullOrEmpty(SharedState.ErrorText))
            {
                input.Post(SharedState.ErrorText);
            }
            return 0;
        }

        /// <summary>
        /// Clears the model and results of the previous run.
        /// </summary>
        public static byte ClearModel()
        {
            // ResetState drops the counts and results, then ClearBuffers drops the inputs. The
            // cracking matrices survive when the cracking option is 0.
            Optimizer.ResetState();
            Optimizer.ClearBuffers();
            return 0;
        }

        /// <summary>
        /// Status 1 when the last design run (or the loaded results) completed.
        /// </summary>
        public static byte GetDesignStatus(ref byte state)
        {
            // 1 after a completed run, or after loading a file written when ResultCode was 1. 0
            // after a failure, a cancel, or ClearModel.
            state = SharedState.ResultCode;
            return 0;
        }

        // Reference-unit factors: section length (mm or in to m or ft), stress (MPa or ksi to kPa
        // or ksf), unit weight (kg/m3 or pcf to kN/m3 or kcf). Inputs come in the reference units;
        // steel areas and spacings go out in mm2, mm2/m and mm (or in2, in2/ft and in).
        private static byte metricUnits = 1;
        private static float SectionLength => metricUnits == 1 ? 0.001f : 1f / 12f;
        private static float Stress => metricUnits == 1 ? 1000f : 144f;
        private static float Weight => metricUnits == 1 ? 0.00980665f : 0.001f;

        /// <summary>
        /// Sets the unit factors from the input units to lb, in and psi and the code constants.
        /// </summary>
        public static byte SetEngineUnits(byte metric)
        {
            // Runs first, so every call also restores the code constants, including any a caller
            // changed through the SharedState aliases.
            ParameterDefaults.InitializeDefaults();
            metricUnits = metric;
            // Any value other than 1 selects the imperial factors.
            if (metric == 1)
            {
                SharedState.LengthFactor = 39.37008f; // m to in
                SharedState.StressFactor = 0.1450377f; // kN/m2 to psi
                SharedState.ForcePerLengthFactor = 5.710147f; // kN/m to lb/in
                SharedState.MomentPerLengthFactor = 224.8089f; // kN m/m to lb in/in
                SharedState.ForceFactor = 224.8089f; // kN to lb
                SharedState.MomentFactor = 8850.746f; // kN m to lb in
                SharedState.DensityFactor = 6.365880f; // kN/m3 to lb/ft3
                SharedState.AreaPerLengthFactor = 0.0254f; // in2/in to m2/m
                SharedState.TransverseAreaPerLengthFactor = 0.0254f;
                SharedState.AreaFactor = 0.00064516f; // in2 to m2
            }
            else
            {
                // Imperial factors: ft to in is 12, kip/ft2 to psi is 1000/144 = 6.944, kip/ft to
                // lb/in is 1000/12 = 83.33, kip ft to lb in is 12000, and kip/ft3 to lb/ft3 is
                // 1000.
                SharedState.LengthFactor = 12f;
                SharedState.StressFactor = 6.944444f;
                SharedState.ForcePerLengthFactor = 83.33334f;
                SharedState.MomentPerLengthFactor = 1000f;
                SharedState.ForceFactor = 1000f;
                SharedState.MomentFactor = 12000f;
                SharedState.DensityFactor = 1000f;
                SharedState.AreaPerLengthFactor = 0.08333334f; // in2/in to ft2/ft
                SharedState.TransverseAreaPerLengthFactor = 0.08333334f;
                SharedState.AreaFactor = 0.006944444f; // in2 to ft2
            }
            // The same in both systems.
            SharedState.SecondLengthFactor = 1f;
            return 0;
        }

        public static byte SetNumberOfNodes(int count)
        {
            // The checked cast throws OverflowException above 32767 instead of wrapping. The count
            // sizes the envelope arrays only later, in ComputeExtremes.
            SharedState.NodeCount = checked((short)count);
            return 0;
        }

        public static byte SetNumberOfPlates(int count)
        {
            // Every array gets count + 1 slots, so slot 0 is unused and plates 1..count index
            // directly. Calling again discards all earlier plate input. A count of 0 leaves only
            // slot 0, so every SetPlate call then returns 1.
            SharedState.PlateCount = checked((short)count);
            SharedState.PlateThickness = new float[count + 1];
            SharedState.PlateConcreteStrength = new double[count + 1];
            SharedState.PlatePrecast = new byte[count + 1];
            SharedState.PlateYieldStrength = new double[count + 1];
            SharedState.PlateSteelModulus = new double[count + 1];
            SharedState.PlateMinHorizontalRatio = new double[count + 1];
            SharedState.PlateMaxHorizontalRatio = new double[count + 1];
            SharedState.PlateMinVerticalRatio = new double[count + 1];
            SharedState.PlateMaxVerticalRatio = new double[count + 1];
            SharedState.PlateCurtains = new short[count + 1];
            // Cover columns 1 to 4 are used; column 0 is not.
            SharedState.PlateCovers = new float[count + 1, 5];
            SharedState.PlateOneCurtainInThickWalls = new byte[count + 1];
            SharedState.PlateAllowBelowMinimum = new byte[count + 1];
            SharedState.PlateConcreteModulus = new double[count + 1];
            SharedState.PlateUnitWeight = new double[count + 1];
            return 0;
        }

        /// <summary>
        /// One plate element: thickness, f'c, Ec, unit weight, precast flag, fy, Es, the minimum
        /// and maximum ratios (percent) of the horizontal then the vertical steel, the number of
        /// curtains, the one-curtain and below-minimum options, and the covers of the horizontal
        /// and vertical bars on either face.
        /// </summary>
        public static byte SetPlate(int index, float thickness, float compressiveStrength, float concreteModulus, float unitWeight, byte precast, float yieldStrength, float steelModulus, float minHorizontal, float maxHorizontal, float minVertical, float maxVertical, byte curtains, byte oneCurtainInThickWalls, byte allowBelowMinimum, float coverHorizontal, float coverVertical, float coverHorizontal2, float coverVertical2)
        {
            // Converts lengths, stresses and unit weight to the reference units. For example, in
            // metric 200 mm becomes 0.2 m and f'c 28 MPa becomes 28000 kN/m2. Ratios are
            // percentages and the flags are codes, so those are stored unscaled.
            thickness *= SectionLength; coverHorizontal *= SectionLength; coverVertical *= SectionLength; coverHorizontal2 *= SectionLength; coverVertical2 *= SectionLength;
            compressiveStrength *= Stress; concreteModulus *= Stress; yieldStrength *= Stress; steelModulus *= Stress; unitWeight *= Weight;
            // Indexes are 1-based and limited by the last SetNumberOfPlates count. Before any
            // count is set, PlateCount is 0, so every index fails here and the arrays are never
            // touched.
            if (index < 1 || index > SharedState.PlateCount)
            {
                return 1;
            }
            SharedState.PlateThickness[index] = thickness;
            SharedState.PlateConcreteStrength[index] = compressiveStrength;
            SharedState.PlateConcreteModulus[index] = concreteModulus;
            SharedState.PlateUnitWeight[index] = unitWeight;
            SharedState.PlatePrecast[index] = precast;
            SharedState.PlateYieldStrength[index] = yieldStrength;
            SharedState.PlateSteelModulus[index] = steelModulus;
            SharedState.PlateMinHorizontalRatio[index] = minHorizontal;
            SharedState.PlateMaxHorizontalRatio[index] = maxHorizontal;
            SharedState.PlateMinVerticalRatio[index] = minVertical;
            SharedState.PlateMaxVerticalRatio[index] = maxVertical;
            SharedState.PlateCurtains[index] = curtains;
            SharedState.PlateOneCurtainInThickWalls[index] = oneCurtainInThickWalls;
            SharedState.PlateAllowBelowMinimum[index] = allowBelowMinimum;
            SharedState.PlateCovers[index, 1] = coverHorizontal;
            SharedState.PlateCovers[index, 2] = coverVertical;
            SharedState.PlateCovers[index, 3] = coverHorizontal2;
            SharedState.PlateCovers[index, 4] = coverVertical2;
            return 0;
        }

        public static byte SetNumberOfStiffeners(int count)
        {
            // Same count + 1 layout as the plate arrays. The cover and flange matrices use columns
            // 1 and 2 and leave column 0 unused.
            SharedState.StiffenerCount = checked((short)count);
            SharedState.StiffenerSectionType = new short[count + 1];
            SharedState.StiffenerWebHeight = new double[count + 1];
            SharedState.StiffenerWebWidth = new double[count + 1];
            SharedState.StiffenerConcreteStrength = new double[count + 1];
            SharedState.StiffenerPrecast = new byte[count + 1];
            SharedState.StiffenerUnitWeight = new double[count + 1];
            SharedState.StiffenerYieldStrength = new double[count + 1];
            SharedState.StiffenerSteelModulus = new double[count + 1];
            SharedState.StiffenerMinRatio = new double[count + 1];
            SharedState.StiffenerMaxRatio = new double[count + 1];
            SharedState.StiffenerBarArrangement = new short[count + 1];
            SharedState.StiffenerLongitudinalCovers = new float[count + 1, 3];
            SharedState.StiffenerTransverseCovers = new float[count + 1, 3];
            SharedState.StiffenerProjection = new byte[count + 1];
            SharedState.StiffenerFlangeWidths = new double[count + 1, 3];
            SharedState.StiffenerFlangeThicknesses = new double[count + 1, 3];
            return 0;
        }

        /// <summary>
        /// One stiffener: section type and projection, web height and width, left and right
        /// flange width and thickness, f'c, precast flag, unit weight, fy, Es, minimum and
        /// maximum ratio (percent), bar arrangement, the longitudinal then transverse covers
        /// (left-right, top-bottom); the last flag is not used.
        /// </summary>
        public static byte SetStiffener(int index, byte sectionType, byte projection, float webHeight, float webWidth, float leftFlangeWidth, float leftFlangeThickness, float rightFlangeWidth, float rightFlangeThickness, float compressiveStrength, byte precast, float unitWeight, float yieldStrength, float steelModulus, float minRatio, float maxRatio, byte arrangement, float longitudinalLeftRight, float longitudinalTopBottom, float transverseLeftRight, float transverseTopBottom, byte unused)
        {
            // Converts the web, flange and cover sizes and the stresses to the reference units.
            // The ratios, codes and flags are stored unscaled.
            webHeight *= SectionLength; webWidth *= SectionLength; leftFlangeWidth *= SectionLength; leftFlangeThickness *= SectionLength; rightFlangeWidth *= SectionLength; rightFlangeThickness *= SectionLength;
            longitudinalLeftRight *= SectionLength; longitudinalTopBottom *= SectionLength; transverseLeftRight *= SectionLength; transverseTopBottom *= SectionLength;
            compressiveStrength *= Stress; yieldStrength *= Stress; steelModulus *= Stress; unitWeight *= Weight;
            if (index < 1 || index > SharedState.StiffenerCount)
            {
                return 1;
            }
            SharedState.StiffenerSectionType[index] = sectionType;
            SharedState.StiffenerProjection[index] = projection;
            SharedState.StiffenerWebHeight[index] = webHeight;
            SharedState.StiffenerWebWidth[index] = webWidth;
            // Flange column 1 holds the left flange and column 2 the right.
            SharedState.StiffenerFlangeWidths[index, 1] = leftFlangeWidth;
            SharedState.StiffenerFlangeThicknesses[index, 1] = leftFlangeThickness;
            SharedState.StiffenerFlangeWidths[index, 2] = rightFlangeWidth;
            SharedState.StiffenerFlangeThicknesses[index, 2] = rightFlangeThickness;
            SharedState.StiffenerConcreteStrength[index] = compressiveStrength;
            SharedState.StiffenerPrecast[index] = precast;
            SharedState.StiffenerUnitWeight[index] = unitWeight;
            SharedState.StiffenerYieldStrength[index] = yieldStrength;
            SharedState.StiffenerSteelModulus[index] = steelModulus;
            SharedState.StiffenerMinRatio[index] = minRatio;
            SharedState.StiffenerMaxRatio[index] = maxRatio;
            SharedState.StiffenerBarArrangement[index] = arrangement;
            SharedState.StiffenerLongitudinalCovers[index, 1] = longitudinalLeftRight;
            SharedState.StiffenerLongitudinalCovers[index, 2] = longitudinalTopBottom;
            SharedState.StiffenerTransverseCovers[index, 1] = transverseLeftRight;
            SharedState.StiffenerTransverseCovers[index, 2] = transverseTopBottom;
            return 0;
        }

        public static byte SetNumberOfLoadCombinations(int count)
        {
            // The new level array is all zeros, and ComputeExtremes treats 0 as service. Every
            // combination is therefore service until SetCombinationLevel marks it otherwise.
            SharedState.CombinationCount = checked((short)count);
            SharedState.CombinationLevels = new short[count + 1];
            return 0;
        }

        /// <summary>
        /// The level of one combination: 0 service, 1 ultimate.
        /// </summary>
        public static byte SetCombinationLevel(short combination, byte level)
        {
            // Combinations are 1-based and limited by the last SetNumberOfLoadCombinations count.
            if (combination < 1 || combination > SharedState.CombinationCount)
            {
                return 1;
            }
            SharedState.CombinationLevels[combination] = level;
            return 0;
        }

        /// <summary>
        /// Service envelope of one node: minimum then maximum of dx, dy and dz, each with its
        /// combination.
        /// </summary>
        public static byte GetEnvelopedNodeDisplacements(int node, ref float minDx, ref short minDxCombination, ref float maxDx, ref short maxDxCombination, ref float minDy, ref short minDyCombination, ref float maxDy, ref short maxDyCombination, ref float minDz, ref short minDzCombination, ref float maxDz, ref short maxDzCombination)
        {
            // Only MaxDx is tested because ComputeExtremes creates all twelve envelope arrays
            // together. Valid nodes are 1 to length − 1, which is 1..NodeCount after a run. Values
            // are returned as stored, with no unit rescaling.
            if (SharedState.MaxDx == null || node < 1 || node >= SharedState.MaxDx.Length)
            {
                return 1;
            }
            minDx = (float)SharedState.MinDx[node];
            minDxCombination = SharedState.MinDxCombination[node];
            maxDx = (float)SharedState.MaxDx[node];
            maxDxCombination = SharedState.MaxDxCombination[node];
            minDy = (float)SharedState.MinDy[node];
            minDyCombination = SharedState.MinDyCombination[node];
            maxDy = (float)SharedState.MaxDy[node];
            maxDyCombination = SharedState.MaxDyCombination[node];
            minDz = (float)SharedState.MinDz[node];
            minDzCombination = SharedState.MinDzCombination[node];
            maxDz = (float)SharedState.MaxDz[node];
            maxDzCombination = SharedState.MaxDzCombination[node];
            return 0;
        }

        /// <summary>
        /// Design of one plate element: number of curtains, then for the horizontal steel its area
        /// per length, ratio (percent), Pu and Mu per length, combination and status, then the same
        /// for the vertical steel.
        /// </summary>
        public static byte GetPlateDesign(int index, ref byte curtains, ref float areaH, ref float ratioH, ref float axialH, ref float momentH, ref short combinationH, ref byte statusH, ref float areaV, ref float ratioV, ref float axialV, ref float momentV, ref short combinationV, ref byte statusV)
        {
            // PlateSteelAreas stands for the whole group here. Column 1 holds the horizontal steel
            // and column 2 the vertical.
            if (SharedState.PlateSteelAreas == null || index < 1 || index > SharedState.PlateCount)
            {
                return 1;
            }
            curtains = (byte)SharedState.PlateCurtains[index];
            areaH = (float)SharedState.PlateSteelAreas[index, 1];
            ratioH = (float)SharedState.PlateSteelRatios[index, 1];
            axialH = (float)SharedState.PlateAxialH[index];
            momentH = (float)SharedState.PlateMomentH[index];
            combinationH = SharedState.PlateCombinations[index, 1];
            statusH = (byte)SharedState.PlateStatuses[index, 1];
            areaV = (float)SharedState.PlateSteelAreas[index, 2];
            ratioV = (float)SharedState.PlateSteelRatios[index, 2];
            axialV = (float)SharedState.PlateAxialV[index];
            momentV = (float)SharedState.PlateMomentV[index];
            combinationV = SharedState.PlateCombinations[index, 2];
            statusV = (byte)SharedState.PlateStatuses[index, 2];
            // Only the areas are rescaled; they are divided by SectionLength squared. In metric, a
            // stored 0.0005 becomes 500. In imperial, a stored 0.1 becomes 0.1 × 144 = 14.4.
            // Ratios, forces and moments go out as stored.
            areaH /= SectionLength * SectionLength; areaV /= SectionLength * SectionLength;
            return 0;
        }

        /// <summary>
        /// Flexure of one stiffener: steel area, ratio (percent), combination, the two moments,
        /// Pu and the status.
        /// </summary>
        public static byte GetStiffenerFlexure(int index, ref float area, ref float ratio, ref short combination, ref float moment2, ref float moment3, ref float axial, ref byte status)
        {
            if (SharedState.StiffenerFlexureArea == null || index < 1 || index > SharedState.StiffenerCount)
            {
                return 1;
            }
            area = (float)SharedState.StiffenerFlexureArea[index];
            ratio = SharedState.StiffenerFlexureRatio[index];
            combination = SharedState.StiffenerFlexureCombination[index];
            axial = (float)SharedState.StiffenerFlexureAxial[index];
            moment2 = (float)SharedState.StiffenerMoment2[index];
            moment3 = (float)SharedState.StiffenerMoment3[index];
            status = (byte)SharedState.StiffenerFlexureStatus[index];
            // The same area rescaling as GetPlateDesign.
            area /= SectionLength * SectionLength;
            return 0;
        }

        /// <summary>
        /// Shear of one stiffener in its two directions: for each the steel area per length,
        /// combination, Pu, Vu, the torsion Tu and the largest spacing, then the status.
        /// </summary>
        public static byte GetStiffenerShear(int index, ref float area1, ref short combination1, ref float axial1, ref float shear1, ref float moment1, ref float spacing1, ref float area2, ref short combination2, ref float axial2, ref float shear2, ref float moment2, ref float spacing2, ref byte status)
        {
            if (SharedState.StiffenerShearAreaY == null || index < 1 || index > SharedState.StiffenerCount)
            {
                return 1;
            }
            area1 = (float)SharedState.StiffenerShearAreaY[index];
            combination1 = SharedState.StiffenerShearCombinationY[index];
            axial1 = (float)SharedState.StiffenerShearAxialY[index];
            moment1 = (float)SharedState.StiffenerShearTorsionY[index];
            shear1 = (float)SharedState.StiffenerShearY[index];
            spacing1 = (float)SharedState.StiffenerShearSpacingY[index];
            area2 = (float)SharedState.StiffenerShearAreaZ[index];
            combination2 = SharedState.StiffenerShearCombinationZ[index];
            axial2 = (float)SharedState.StiffenerShearAxialZ[index];
            moment2 = (float)SharedState.StiffenerShearTorsionZ[index];
            shear2 = (float)SharedState.StiffenerShearZ[index];
            spacing2 = (float)SharedState.StiffenerShearSpacingZ[index];
            status = (byte)SharedState.StiffenerShearTorsionStatus[index];
            // Areas are divided by SectionLength squared and spacings by SectionLength once, so in
            // metric a stored spacing of 0.2 becomes 200.
            area1 /= SectionLength * SectionLength; area2 /= SectionLength * SectionLength; spacing1 /= SectionLength; spacing2 /= SectionLength;
            return 0;
        }

        /// <summary>
        /// Torsion of one stiffener: transverse steel per length, longitudinal steel, combination,
        /// Pu, Vu, Tu, the largest spacing, the torsion flag and the status.
        /// </summary>
        public static byte GetStiffenerTorsion(int index, ref float transverse, ref float longitudinal, ref short combination, ref float axial, ref float shear, ref float torsion, ref float spacing, ref byte flag, ref byte status)
        {
            if (SharedState.StiffenerTorsionTransverse == null || index < 1 || index > SharedState.StiffenerCount)
            {
                return 1;
            }
            transverse = (float)SharedState.StiffenerTorsionTransverse[index];
            longitudinal = (float)SharedState.StiffenerTorsionLongitudinal[index];
            combination = SharedState.StiffenerTorsionCombination[index];
            axial = (float)SharedState.StiffenerTorsionAxial[index];
            torsion = (float)SharedState.StiffenerTorsion[index];
            shear = (float)SharedState.StiffenerTorsionShear[index];
            spacing = (float)SharedState.StiffenerTorsionSpacing[index];
            flag = SharedState.StiffenerTorsionFlag[index];
            // The status comes from the same array GetStiffenerShear reads, so both methods report
            // one combined shear and torsion status.
            status = (byte)SharedState.StiffenerShearTorsionStatus[index];
            transverse /= SectionLength * SectionLength; longitudinal /= SectionLength * SectionLength; spacing /= SectionLength;
            return 0;
        }

        /// <summary>
        /// Totals of one stiffener: longitudinal steel for flexure and for torsion, the
        /// transverse steel per length for shear in y and in z and for torsion, the largest
        /// spacing both shear directions allow, then the flexure and the shear/torsion status.
        /// </summary>
        public static byte GetStiffenerTotals(int index, ref float flexureArea, ref float torsionArea, ref float shearY, ref float shearZ, ref float torsionTransverse, ref float spacing, ref byte flexureStatus, ref byte shearStatus)
        {
            // The flexure array is the only one tested, although the shear and torsion arrays are
            // read too.
            if (SharedState.StiffenerFlexureArea == null || index < 1 || index > SharedState.StiffenerCount)
            {
                return 1;
            }
            flexureArea = (float)SharedState.StiffenerFlexureArea[index];
            torsionArea = (float)SharedState.StiffenerTorsionLongitudinal[index];
            torsionTransverse = (float)SharedState.StiffenerTorsionTransverse[index];
            shearY = (float)SharedState.StiffenerShearAreaY[index];
            shearZ = (float)SharedState.StiffenerShearAreaZ[index];
            // The smaller spacing governs. For example, 0.3 and 0.2 give 0.2, which goes out as
            // 200 in metric.
            spacing = (float)Math.Min(SharedState.StiffenerShearSpacingY[index], SharedState.StiffenerShearSpacingZ[index]);
            flexureStatus = (byte)SharedState.StiffenerFlexureStatus[index];
            shearStatus = (byte)SharedState.StiffenerShearTorsionStatus[index];
            flexureArea /= SectionLength * SectionLength; torsionArea /= SectionLength * SectionLength; shearY /= SectionLength * SectionLength; shearZ /= SectionLength * SectionLength;
            torsionTransverse /= SectionLength * SectionLength; spacing /= SectionLength;
            return 0;
        }

        /// <summary>
        /// Reads the design results written by WriteResults; 0 on success.
        /// </summary>
        public static byte LoadResults(ref string path, int mode)
        {
            try
            {
                // The file holds no names, so every read relies on the layout: tag, ResultCode,
                // four counts as shorts, then the arrays in WriteResults order, each cast to the
                // type SharedState expects.
                using (BinaryReader reader = new BinaryReader(File.OpenRead(ResultsFile(path))))
                {
                    // A wrong tag returns 1 with nothing changed. A later failure leaves the
                    // values already read in place.
                    if (reader.ReadString() != ResultsFileTag)
                    {
                        return 1;
                    }
                    // Restoring ResultCode makes GetDesignStatus report the status of the saved
                    // run.
                    SharedState.ResultCode = reader.ReadByte();
                    SharedState.NodeCount = reader.ReadInt16();
                    SharedState.PlateCount = reader.ReadInt16();
                    SharedState.StiffenerCount = reader.ReadInt16();
                    SharedState.CombinationCount = reader.ReadInt16();
                    // The order must match the array list in WriteResults one for one. The plate
                    // shear and flexure-only arrays and the cracking matrices are not part of the
                    // file.
                    SharedState.CombinationLevels = (short[])ReadArray(reader);
                    SharedState.PlateCurtains = (short[])ReadArray(reader);
                    SharedState.MaxDx = (double[])ReadArray(reader);
                    SharedState.MaxDxCombination = (short[])ReadArray(reader);
                    SharedState.MinDx = (double[])ReadArray(reader);
                    SharedState.MinDxCombination = (short[])ReadArray(reader);
                    SharedState.MaxDy = (double[])ReadArray(reader);
                    SharedState.MaxDyCombination = (short[])ReadArray(reader);
                    SharedState.MinDy = (double[])ReadArray(reader);
                    SharedState.MinDyCombination = (short[])ReadArray(reader);
                    SharedState.MaxDz = (double[])ReadArray(reader);
                    SharedState.MaxDzCombination = (short[])ReadArray(reader);
                    SharedState.MinDz = (double[])ReadArray(reader);
                    SharedState.MinDzCombination = (short[])ReadArray(reader);
                    SharedState.PlateMomentH = (double[])ReadArray(reader);
                    SharedState.PlateAxialH = (double[])ReadArray(reader);
                    SharedState.PlateMomentV = (double[])ReadArray(reader);
                    SharedState.PlateAxialV = (double[])ReadArray(reader);
                    SharedState.PlateSteelAreas = (double[,])ReadArray(reader);
                    SharedState.PlateSteelRatios = (double[,])ReadArray(reader);
                    SharedState.PlateCombinations = (short[,])ReadArray(reader);
                    SharedState.PlateStatuses = (short[,])ReadArray(reader);
                    SharedState.StiffenerTorsionFlag = (byte[])ReadArray(reader);
                    SharedState.StiffenerFlexureArea = (double[])ReadArray(reader);
                    SharedState.StiffenerFlexureRatio = (float[])ReadArray(reader);
                    SharedState.StiffenerFlexureCombination = (short[])ReadArray(reader);
                    SharedState.StiffenerMoment2 = (double[])ReadArray(reader);
                    SharedState.StiffenerMoment3 = (double[])ReadArray(reader);
                    SharedState.StiffenerFlexureAxial = (double[])ReadArray(reader);
                    SharedState.StiffenerFlexureStatus = (short[])ReadArray(reader);
                    SharedState.StiffenerShearAreaY = (double[])ReadArray(reader);
                    SharedState.StiffenerShearCombinationY = (short[])ReadArray(reader);
                    SharedState.StiffenerShearAxialY = (double[])ReadArray(reader);
                    SharedState.StiffenerShearTorsionY = (double[])ReadArray(reader);
                    SharedState.StiffenerShearY = (double[])ReadArray(reader);
                    SharedState.StiffenerShearSpacingY = (double[])ReadArray(reader);
                    SharedState.StiffenerShearAreaZ = (double[])ReadArray(reader);
                    SharedState.StiffenerShearCombinationZ = (short[])ReadArray(reader);
                    SharedState.StiffenerShearAxialZ = (double[])ReadArray(reader);
                    SharedState.StiffenerShearTorsionZ = (double[])ReadArray(reader);
                    SharedState.StiffenerShearZ = (double[])ReadArray(reader);
                    SharedState.StiffenerShearSpacingZ = (double[])ReadArray(reader);
                    SharedState.StiffenerTorsionTransverse = (double[])ReadArray(reader);
                    SharedState.StiffenerTorsionLongitudinal = (double[])ReadArray(reader);
                    SharedState.StiffenerTorsionCombination = (short[])ReadArray(reader);
                    SharedState.StiffenerTorsionAxial = (double[])ReadArray(reader);
                    SharedState.StiffenerTorsion = (double[])ReadArray(reader);
                    SharedState.StiffenerTorsionShear = (double[])ReadArray(reader);
                    SharedState.StiffenerTorsionSpacing = (double[])ReadArray(reader);
                    SharedState.StiffenerShearTorsionStatus = (short[])ReadArray(reader);
                }
                return 0;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidCastException)
            {
                return 1;
            }
        }

        /// <summary>
        /// Writes the design results to path (a file, or a folder that gets wall0053.res) and
        /// advances line by one.
        /// </summary>
        public static byte WriteResults(ref string path, ref int line)
        {
            try
            {
                // File.Create replaces an existing file of that name.
                using (BinaryWriter writer = new BinaryWriter(File.Create(ResultsFile(path))))
                {
                    writer.Write(ResultsFileTag);
                    writer.Write(SharedState.ResultCode);
                    writer.Write(SharedState.NodeCount);
                    writer.Write(SharedState.PlateCount);
                    writer.Write(SharedState.StiffenerCount);
                    writer.Write(SharedState.CombinationCount);
                    // A null array is written as a single code 0 and comes back null, so a file
                    // saved before any run restores empty results.
                    foreach (Array values in new Array[]
                    {
                        SharedState.CombinationLevels, SharedState.PlateCurtains,
                        SharedState.MaxDx, SharedState.MaxDxCombination, SharedState.MinDx, SharedState.MinDxCombination,
                        SharedState.MaxDy, SharedState.MaxDyCombination, SharedState.MinDy, SharedState.MinDyCombination,
                        SharedState.MaxDz, SharedState.MaxDzCombination, SharedState.MinDz, SharedState.MinDzCombination,
                        SharedState.PlateMomentH, SharedState.PlateAxialH, SharedState.PlateMomentV, SharedState.PlateAxialV,
                        SharedState.PlateSteelAreas, SharedState.PlateSteelRatios, SharedState.PlateCombinations, SharedState.PlateStatuses,
                        SharedState.StiffenerTorsionFlag, SharedState.StiffenerFlexureArea, SharedState.StiffenerFlexureRatio, SharedState.StiffenerFlexureCombination,
                        SharedState.StiffenerMoment2, SharedState.StiffenerMoment3, SharedState.StiffenerFlexureAxial, SharedState.StiffenerFlexureStatus,
                        SharedState.StiffenerShearAreaY, SharedState.StiffenerShearCombinationY, SharedState.StiffenerShearAxialY, SharedState.StiffenerShearTorsionY, SharedState.StiffenerShearY, SharedState.StiffenerShearSpacingY,
                        SharedState.StiffenerShearAreaZ, SharedState.StiffenerShearCombinationZ, SharedState.StiffenerShearAxialZ, SharedState.StiffenerShearTorsionZ, SharedState.StiffenerShearZ, SharedState.StiffenerShearSpacingZ,
                        SharedState.StiffenerTorsionTransverse, SharedState.StiffenerTorsionLongitudinal, SharedState.StiffenerTorsionCombination, SharedState.StiffenerTorsionAxial, SharedState.StiffenerTorsion, SharedState.StiffenerTorsionShear,
                        SharedState.StiffenerTorsionSpacing, SharedState.StiffenerShearTorsionStatus
                    })
                    {
                        WriteArray(writer, values);
                    }
                }
                // Advanced only after the file is fully written and closed; a failed write leaves
                // it unchanged.
                line++;
                return 0;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return 1;
            }
        }

        /// <summary>
        /// ACI 318-08 8.5.1: Ec = wc^1.5 33 sqrt(f'c) (lb/ft3, psi), given back as multiplier
        /// and exponent of Ec = multiplier f'c^exponent in the input units.
        /// </summary>
        public static byte GetConcreteModulusParameters(float unitWeight, float compressiveStrength, byte precast, ref float multiplier, ref float exponent)
        {
            // The inputs are first brought to the reference units. wc then becomes lb/ft3 through
            // DensityFactor, and the multiplier is rescaled so that f'c can be given in the input
            // stress unit. Metric example, 2400 kg/m3: wc is 23.54 kN/m3 × 6.366 = 149.8 lb/ft3.
            // 33 × 149.8^1.5 = 60522, divided by √0.14504 gives 158917, times 1000^−0.5 gives a
            // multiplier of about 5025. Ec is then about 5025 √f'c with both values in MPa.
            unitWeight *= Weight; compressiveStrength *= Stress;
            // StressFactor is set only by SetEngineUnits, so calling this earlier returns 1. A
            // non-positive unit weight also returns 1, because the power and root would be
            // meaningless.
            if (SharedState.StressFactor <= 0f || unitWeight <= 0f)
            {
                return 1;
            }
            double wc = unitWeight * SharedState.DensityFactor;
            multiplier = (float)(33.0 * Math.Pow(wc, 1.5) / Math.Sqrt(SharedState.StressFactor));
            exponent = 0.5f;
            multiplier *= (float)Math.Pow(Stress, exponent - 1f);
            return 0;
        }

        /// <summary>
        /// The wall shear design option is not read by this code; the second flag turns on the
        /// cracked-stiffness ratios of the plates.
        /// </summary>
        public static byte SetModelOptions(byte shearDesign, byte crackingRatios)
        {
            // ResetState reads this flag: when it is nonzero, the cracking matrices are released
            // together with the results.
            SharedState.CrackingRatiosEnabled = crackingRatios;
            return 0;
        }

        /// <summary>
        /// One of the three parts of a plate element's minimum and shear steel (1 horizontal, 2
        /// vertical, 3 vertical over the length): area per length, ratio (percent), Vu, phi Vc,
        /// combination and status.
        /// </summary>
        public static byte GetPlateShearSteel(byte part, int index, ref float area, ref float ratio, ref float shear, ref float capacity, ref short combination, ref byte status)
        {
            // The part selects the matrix column. Unlike GetPlateDesign, these values go out as
            // stored, with no unit rescaling. Only PlateShearSteelAreas is tested for null.
            if (SharedState.PlateShearSteelAreas == null || index < 1 || index > SharedState.PlateCount || part < 1 || part > 3)
            {
                return 1;
            }
            area = (float)SharedState.PlateShearSteelAreas[index, part];
            ratio = (float)SharedState.PlateShearSteelRatios[index, part];
            shear = (float)SharedState.PlateShears[index, part];
            capacity = (float)SharedState.PlateShearCapacities[index, part];
            combination = SharedState.PlateShearCombinations[index, part];
            status = (byte)SharedState.PlateShearStatuses[index, part];
            return 0;
        }

        /// <summary>
        /// The flexural design of one direction (1 horizontal, 2 vertical) of a plate element,
        /// before the minimum is applied: area per length, ratio (percent), combination, status.
        /// </summary>
        public static byte GetPlateFlexureSteel(byte direction, int index, ref float area, ref float ratio, ref short combination, ref byte status)
        {
            if (SharedState.PlateFlexureAreaH == null || index < 1 || index > SharedState.PlateCount || direction < 1 || direction > 2)
            {
                return 1;
            }
            // Direction 1 reads the horizontal arrays and 2 the vertical. Values are returned as
            // stored.
            if (direction == 1)
            {
                area = (float)SharedState.PlateFlexureAreaH[index];
                ratio = SharedState.PlateFlexureRatioH[index];
                combination = SharedState.PlateFlexureCombinationH[index];
                status = (byte)SharedState.PlateFlexureStatusH[index];
            }
            else
            {
                area = (float)SharedState.PlateFlexureAreaV[index];
                ratio = SharedState.PlateFlexureRatioV[index];
                combination = SharedState.PlateFlexureCombinationV[index];
                status = (byte)SharedState.PlateFlexureStatusV[index];
            }
            return 0;
        }

        /// <summary>
        /// The cracked-stiffness ratios of one plate element for one combination, as kept by the
        /// design when the cracking option is on.
        /// </summary>
        public static byte GetCrackingRatios(int index, short combination, byte unused, ref float ratio1, ref float ratio2)
        {
            // FloatMatrixF holds ratio1 and FloatMatrixG holds ratio2, both indexed [plate,
            // combination]. Only F is tested for null.
            if (SharedState.FloatMatrixF == null || index < 1 || index > SharedState.PlateCount || combination < 1 || combination > SharedState.CombinationCount)
            {
                return 1;
            }
            ratio1 = SharedState.FloatMatrixF[index, combination];
            ratio2 = SharedState.FloatMatrixG[index, combination];
            return 0;
        }

        /// <summary>
        /// Sets the cracked-stiffness ratios of one plate element for one combination.
        /// </summary>
        public static byte SetCrackingRatios(int index, short combination, float ratio1, float ratio2)
        {
            // Writes only into existing matrices and never creates them, so it returns 1 while
            // FloatMatrixF is null.
            if (SharedState.FloatMatrixF == null || index < 1 || index > SharedState.PlateCount || combination < 1 || combination > SharedState.CombinationCount)
            {
                return 1;
            }
            SharedState.FloatMatrixF[index, combination] = ratio1;
            SharedState.FloatMatrixG[index, combination] = ratio2;
            return 0;
        }

        private static string ResultsFile(string path)
        {
            // An existing folder gets the fixed file name inside it. Any other path is used as a
            // file path as given.
            return Directory.Exists(path) ? Path.Combine(path, "wall0053.res") : path;
        }

        /// <summary>
        /// An array as its element type code (0 none, 1 byte, 2 short, 3 float, 4 double), rank,
        /// lengths and values.
        /// </summary>
        private static void WriteArray(BinaryWriter writer, Array values)
        {
            // A null array takes a single byte, with no rank or lengths, and ReadArray turns it
            // back into null.
            if (values == null)
            {
                writer.Write((byte)0);
                return;
            }
            Type type = values.GetType().GetElementType();
            // Any element type other than byte, short or float is written as code 4, and its
            // values are cast to double. The rank follows as a byte, then each dimension's length
            // as an Int32.
            writer.Write((byte)(type == typeof(byte) ? 1 : type == typeof(short) ? 2 : type == typeof(float) ? 3 : 4));
            writer.Write((byte)values.Rank);
            for (int dimension = 0; dimension < values.Rank; dimension++)
            {
                writer.Write(values.GetLength(dimension));
            }
            // foreach over a multidimensional array visits elements with the last index changing
            // fastest, for example [0,0], [0,1], [0,2], [1,0]. ReadArray fills in the same order.
            foreach (object value in values)
            {
                switch (value)
                {
                    case byte b: writer.Write(b); break;
                    case short s: writer.Write(s); break;
                    case float f: writer.Write(f); break;
                    default: writer.Write((double)value); break;
                }
            }
        }

        private static Array ReadArray(BinaryReader reader)
        {
            byte code = reader.ReadByte();
            if (code == 0)
            {
                return null;
            }
            // Codes other than 1 to 3 are read as double, matching the writer's fallback.
            Type type = code == 1 ? typeof(byte) : code == 2 ? typeof(short) : code == 3 ? typeof(float) : typeof(double);
            int[] lengths = new int[reader.ReadByte()];
            for (int dimension = 0; dimension < lengths.Length; dimension++)
            {
                lengths[dimension] = reader.ReadInt32();
            }
            // Array.CreateInstance gives zero-based dimensions of the stored lengths, so the
            // 1-based layout with an unused slot 0 comes back unchanged.
            Array values = Array.CreateInstance(type, lengths);
            int[] at = new int[lengths.Length];
            for (int i = 0; i < values.Length; i++)
            {
                object value = code == 1 ? reader.ReadByte() : code == 2 ? reader.ReadInt16() : code == 3 ? (object)reader.ReadSingle() : reader.ReadDouble();
                values.SetValue(value, at);
                // Advances the index like an odometer: the last dimension goes up, and carries
                // into the one before it when it reaches its length. For lengths {2, 3}, the index
                // moves [0,0] → [0,1] → [0,2] → [1,0]. After the final element it wraps to all
                // zeros, but that value is never used.
                for (int dimension = lengths.Length - 1; dimension >= 0; dimension--)
                {
                    if (++at[dimension] < lengths[dimension])
                    {
                        break;
                    }
                    at[dimension] = 0;
                }
            }
            return values;
        }
    }
}
