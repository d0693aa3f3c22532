#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Support;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace Analysis
{
	/// <summary>
	/// The ACI 318-11 design engine behind Aci11WallDesignService: every facade member forwards
	/// here. Inputs are stored 1-based in DesignState and taken in the units chosen by SetEngineUnits
	/// (metric: kN, m, kN/m2 and kN/m3; otherwise kip, ft, kip/ft2 and kip/ft3); the design itself
	/// works in lb, in and psi. Members return 0 on success and 1 on error.
	/// </summary>
	[StandardModule]
	internal sealed class MessageRelay
	{
		private const string ResultsFileTag = "Analysis.wall0053";

		/// <summary>
		/// Forwards the text to the shared engine's error path, so a call here is expected to throw
		/// rather than return.
		/// </summary>
		private static void RelayMessage(string stroutput)
		{
			LegacyEngineState.ThrowLegacyError(stroutput);
		}

		/// <summary>
		/// Runs the design over the analysis results of the input's solver, in the progress window
		/// when showForms is set. A failed or cancelled run leaves the design status at 0.
		/// </summary>
		public static byte RunDesign(bool showForms, DesignInput input)
		{
			DesignState.designCompleted = 0;
			DesignState.resultText = "";
			DesignState.runState = 0;
			DesignState.displayEnabled = 0;
			DesignState.dataModel = input.Solver;
			if (showForms)
			{
				FormHolder.ResetFormInstance();
				FormHolder.frmDesign.ShowDialog();
			}
			else if (DesignHelpers.RunDesign(input) == 0)
			{
				DesignState.designCompleted = 1;
			}
			if (DesignState.designCompleted == 0 && !string.IsNullOrEmpty(DesignState.resultText))
			{
				input.Post(DesignState.resultText);
			}
			return 0;
		}

		/// <summary>
		/// Clears the model and results of the previous run.
		/// </summary>
		public static byte ClearModel()
		{
			DesignHelpers.ResetDesignData();
			DesignHelpers.ReleaseLoadArrays();
			return 0;
		}

		/// <summary>
		/// Status 1 when the last design run (or the loaded results) completed.
		/// </summary>
		public static byte GetDesignStatus(ref byte state)
		{
			state = DesignState.designCompleted;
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
			DesignTuning.InitializeDefaults();
			metricUnits = metric;
			if (metric == 1)
			{
				DesignState.lengthFactor = 39.37008f; // m to in
				DesignState.stressFactor = 0.1450377f; // kN/m2 to psi
				DesignState.forcePerLengthFactor = 5.710147f; // kN/m to lb/in
				DesignState.momentPerLengthFactor = 224.8089f; // kN m/m to lb in/in
				DesignState.forceFactor = 224.8089f; // kN to lb
				DesignState.momentFactor = 8850.746f; // kN m to lb in
				DesignState.densityFactor = 6.365880f; // kN/m3 to lb/ft3
				DesignState.areaPerLengthFactor = 0.0254f; // in2/in to m2/m
				DesignState.transverseAreaPerLengthFactor = 0.0254f;
				DesignState.areaFactor = 0.00064516f; // in2 to m2
			}
			else
			{
				DesignState.lengthFactor = 12f;
				DesignState.stressFactor = 6.944444f;
				DesignState.forcePerLengthFactor = 83.33334f;
				DesignState.momentPerLengthFactor = 1000f;
				DesignState.forceFactor = 1000f;
				DesignState.momentFactor = 12000f;
				DesignState.densityFactor = 1000f;
				DesignState.areaPerLengthFactor = 0.08333334f; // in2/in to ft2/ft
				DesignState.transverseAreaPerLengthFactor = 0.08333334f;
				DesignState.areaFactor = 0.006944444f; // in2 to ft2
			}
			DesignState.spacingUnitFactor = 1f;
			return 0;
		}

		public static byte SetNumberOfNodes(int count)
		{
			DesignState.nodeCount = checked((short)count);
			return 0;
		}

		public static byte SetNumberOfPlates(int count)
		{
			DesignState.plateCount = checked((short)count);
			DesignState.plateThickness = new float[count + 1];
			DesignState.plateConcreteStrength = new double[count + 1];
			DesignState.platePrecast = new byte[count + 1];
			DesignState.plateYieldStrength = new double[count + 1];
			DesignState.plateSteelModulus = new double[count + 1];
			DesignState.plateMinHorizontalRatio = new double[count + 1];
			DesignState.plateMaxHorizontalRatio = new double[count + 1];
			DesignState.plateMinVerticalRatio = new double[count + 1];
			DesignState.plateMaxVerticalRatio = new double[count + 1];
			DesignState.plateCurtains = new short[count + 1];
			DesignState.plateCovers = new float[count + 1, 5];
			DesignState.plateOneCurtainInThickWalls = new byte[count + 1];
			DesignState.plateAllowBelowMinimum = new byte[count + 1];
			DesignState.plateConcreteModulus = new double[count + 1];
			DesignState.plateUnitWeight = new double[count + 1];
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
			thickness *= SectionLength; coverHorizontal *= SectionLength; coverVertical *= SectionLength; coverHorizontal2 *= SectionLength; coverVertical2 *= SectionLength;
			compressiveStrength *= Stress; concreteModulus *= Stress; yieldStrength *= Stress; steelModulus *= Stress; unitWeight *= Weight;
			if (index < 1 || index > DesignState.plateCount)
			{
				return 1;
			}
			DesignState.plateThickness[index] = thickness;
			DesignState.plateConcreteStrength[index] = compressiveStrength;
			DesignState.plateConcreteModulus[index] = concreteModulus;
			DesignState.plateUnitWeight[index] = unitWeight;
			DesignState.platePrecast[index] = precast;
			DesignState.plateYieldStrength[index] = yieldStrength;
			DesignState.plateSteelModulus[index] = steelModulus;
			DesignState.plateMinHorizontalRatio[index] = minHorizontal;
			DesignState.plateMaxHorizontalRatio[index] = maxHorizontal;
			DesignState.plateMinVerticalRatio[index] = minVertical;
			DesignState.plateMaxVerticalRatio[index] = maxVertical;
			DesignState.plateCurtains[index] = curtains;
			DesignState.plateOneCurtainInThickWalls[index] = oneCurtainInThickWalls;
			DesignState.plateAllowBelowMinimum[index] = allowBelowMinimum;
			DesignState.plateCovers[index, 1] = coverHorizontal;
			DesignState.plateCovers[index, 2] = coverVertical;
			DesignState.plateCovers[index, 3] = coverHorizontal2;
			DesignState.plateCovers[index, 4] = coverVertical2;
			return 0;
		}

		public static byte SetNumberOfStiffeners(int count)
		{
			DesignState.stiffenerCount = checked((short)count);
			DesignState.stiffenerSectionType = new short[count + 1];
			DesignState.stiffenerWebHeight = new double[count + 1];
			DesignState.stiffenerWebWidth = new double[count + 1];
			DesignState.stiffenerConcreteStrength = new double[count + 1];
			DesignState.stiffenerPrecast = new byte[count + 1];
			DesignState.stiffenerUnitWeight = new double[count + 1];
			DesignState.stiffenerYieldStrength = new double[count + 1];
			DesignState.stiffenerSteelModulus = new double[count + 1];
			DesignState.stiffenerMinRatio = new double[count + 1];
			DesignState.stiffenerMaxRatio = new double[count + 1];
			DesignState.stiffenerBarArrangement = new short[count + 1];
			DesignState.stiffenerLongitudinalCovers = new float[count + 1, 3];
			DesignState.stiffenerTransverseCovers = new float[count + 1, 3];
			DesignState.stiffenerProjection = new byte[count + 1];
			DesignState.stiffenerFlangeWidths = new double[count + 1, 3];
			DesignState.stiffenerFlangeThicknesses = new double[count + 1, 3];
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
			webHeight *= SectionLength; webWidth *= SectionLength; leftFlangeWidth *= SectionLength; leftFlangeThickness *= SectionLength; rightFlangeWidth *= SectionLength; rightFlangeThickness *= SectionLength;
			longitudinalLeftRight *= SectionLength; longitudinalTopBottom *= SectionLength; transverseLeftRight *= SectionLength; transverseTopBottom *= SectionLength;
			compressiveStrength *= Stress; yieldStrength *= Stress; steelModulus *= Stress; unitWeight *= Weight;
			if (index < 1 || index > DesignState.stiffenerCount)
			{
				return 1;
			}
			DesignState.stiffenerSectionType[index] = sectionType;
			DesignState.stiffenerProjection[index] = projection;
			DesignState.stiffenerWebHeight[index] = webHeight;
			DesignState.stiffenerWebWidth[index] = webWidth;
			DesignState.stiffenerFlangeWidths[index, 1] = leftFlangeWidth;
			DesignState.stiffenerFlangeThicknesses[index, 1] = leftFlangeThickness;
			DesignState.stiffenerFlangeWidths[index, 2] = rightFlangeWidth;
			DesignState.stiffenerFlangeThicknesses[index, 2] = rightFlangeThickness;
			DesignState.stiffenerConcreteStrength[index] = compressiveStrength;
			DesignState.stiffenerPrecast[index] = precast;
			DesignState.stiffenerUnitWeight[index] = unitWeight;
			DesignState.stiffenerYieldStrength[index] = yieldStrength;
			DesignState.stiffenerSteelModulus[index] = steelModulus;
			DesignState.stiffenerMinRatio[index] = minRatio;
			DesignState.stiffenerMaxRatio[index] = maxRatio;
			DesignState.stiffenerBarArrangement[index] = arrangement;
			DesignState.stiffenerLongitudinalCovers[index, 1] = longitudinalLeftRight;
			DesignState.stiffenerLongitudinalCovers[index, 2] = longitudinalTopBottom;
			DesignState.stiffenerTransverseCovers[index, 1] = transverseLeftRight;
			DesignState.stiffenerTransverseCovers[index, 2] = transverseTopBottom;
			return 0;
		}

		public static byte SetNumberOfLoadCombinations(int count)
		{
			DesignState.combinationCount = checked((short)count);
			DesignState.combinationLevels = new short[count + 1];
			return 0;
		}

		/// <summary>
		/// The level of one combination: 0 service, 1 ultimate.
		/// </summary>
		public static byte SetCombinationLevel(short combination, byte level)
		{
			if (combination < 1 || combination > DesignState.combinationCount)
			{
				return 1;
			}
			DesignState.combinationLevels[combination] = level;
			return 0;
		}

		/// <summary>
		/// Service envelope of one node: minimum then maximum of dx, dy and dz, each with its
		/// combination.
		/// </summary>
		public static byte GetEnvelopedNodeDisplacements(int node, ref float minDx, ref short minDxCombination, ref float maxDx, ref short maxDxCombination, ref float minDy, ref short minDyCombination, ref float maxDy, ref short maxDyCombination, ref float minDz, ref short minDzCombination, ref float maxDz, ref short maxDzCombination)
		{
			if (DesignState.maxDx == null || node < 1 || node >= DesignState.maxDx.Length)
			{
				return 1;
			}
			minDx = (float)DesignState.minDx[node];
			minDxCombination = DesignState.minDxCombination[node];
			maxDx = (float)DesignState.maxDx[node];
			maxDxCombination = DesignState.maxDxCombination[node];
			minDy = (float)DesignState.minDy[node];
			minDyCombination = DesignState.minDyCombination[node];
			maxDy = (float)DesignState.maxDy[node];
			maxDyCombination = DesignState.maxDyCombination[node];
			minDz = (float)DesignState.minDz[node];
			minDzCombination = DesignState.minDzCombination[node];
			maxDz = (float)DesignState.maxDz[node];
			maxDzCombination = DesignState.maxDzCombination[node];
			return 0;
		}

		/// <summary>
		/// Design of one plate element: number of curtains, then for the horizontal steel its area
		/// per length, ratio (percent), Pu and Mu per length, combination and status, then the same
		/// for the vertical steel.
		/// </summary>
		public static byte GetPlateDesign(int index, ref byte curtains, ref float areaH, ref float ratioH, ref float axialH, ref float momentH, ref short combinationH, ref byte statusH, ref float areaV, ref float ratioV, ref float axialV, ref float momentV, ref short combinationV, ref byte statusV)
		{
			if (DesignState.plateSteelAreas == null || index < 1 || index > DesignState.plateCount)
			{
				return 1;
			}
			curtains = (byte)DesignState.plateCurtains[index];
			areaH = (float)DesignState.plateSteelAreas[index, 1];
			ratioH = (float)DesignState.plateSteelRatios[index, 1];
			axialH = (float)DesignState.plateAxialH[index];
			momentH = (float)DesignState.plateMomentH[index];
			combinationH = DesignState.plateCombinations[index, 1];
			statusH = (byte)DesignState.plateStatuses[index, 1];
			areaV = (float)DesignState.plateSteelAreas[index, 2];
			ratioV = (float)DesignState.plateSteelRatios[index, 2];
			axialV = (float)DesignState.plateAxialV[index];
			momentV = (float)DesignState.plateMomentV[index];
			combinationV = DesignState.plateCombinations[index, 2];
			statusV = (byte)DesignState.plateStatuses[index, 2];
			areaH /= SectionLength * SectionLength; areaV /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Flexure of one stiffener: steel area, ratio (percent), combination, the two moments,
		/// Pu and the status.
		/// </summary>
		public static byte GetStiffenerFlexure(int index, ref float area, ref float ratio, ref short combination, ref float moment2, ref float moment3, ref float axial, ref byte status)
		{
			if (DesignState.stiffenerFlexureArea == null || index < 1 || index > DesignState.stiffenerCount)
			{
				return 1;
			}
			area = (float)DesignState.stiffenerFlexureArea[index];
			ratio = DesignState.stiffenerFlexureRatio[index];
			combination = DesignState.stiffenerFlexureCombination[index];
			axial = (float)DesignState.stiffenerFlexureAxial[index];
			moment2 = (float)DesignState.stiffenerMoment2[index];
			moment3 = (float)DesignState.stiffenerMoment3[index];
			status = (byte)DesignState.stiffenerFlexureStatus[index];
			area /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Shear of one stiffener in its two directions: for each the steel area per length,
		/// combination, Pu, Vu, the torsion Tu and the largest spacing, then the status.
		/// </summary>
		public static byte GetStiffenerShear(int index, ref float area1, ref short combination1, ref float axial1, ref float shear1, ref float moment1, ref float spacing1, ref float area2, ref short combination2, ref float axial2, ref float shear2, ref float moment2, ref float spacing2, ref byte status)
		{
			if (DesignState.stiffenerShearAreaY == null || index < 1 || index > DesignState.stiffenerCount)
			{
				return 1;
			}
			area1 = (float)DesignState.stiffenerShearAreaY[index];
			combination1 = DesignState.stiffenerShearCombinationY[index];
			axial1 = (float)DesignState.stiffenerShearAxialY[index];
			moment1 = (float)DesignState.stiffenerShearTorsionY[index];
			shear1 = (float)DesignState.stiffenerShearY[index];
			spacing1 = (float)DesignState.stiffenerShearSpacingY[index];
			area2 = (float)DesignState.stiffenerShearAreaZ[index];
			combination2 = DesignState.stiffenerShearCombinationZ[index];
			axial2 = (float)DesignState.stiffenerShearAxialZ[index];
			moment2 = (float)DesignState.stiffenerShearTorsionZ[index];
			shear2 = (float)DesignState.stiffenerShearZ[index];
			spacing2 = (float)DesignState.stiffenerShearSpacingZ[index];
			status = (byte)DesignState.stiffenerShearTorsionStatus[index];
			area1 /= SectionLength * SectionLength; area2 /= SectionLength * SectionLength; spacing1 /= SectionLength; spacing2 /= SectionLength;
			return 0;
		}

		/// <summary>
		/// Torsion of one stiffener: transverse steel per length, longitudinal steel, combination,
		/// Pu, Vu, Tu, the largest spacing, the torsion flag and the status.
		/// </summary>
		public static byte GetStiffenerTorsion(int index, ref float transverse, ref float longitudinal, ref short combination, ref float axial, ref float shear, ref float torsion, ref float spacing, ref byte flag, ref byte status)
		{
			if (DesignState.stiffenerTorsionTransverse == null || index < 1 || index > DesignState.stiffenerCount)
			{
				return 1;
			}
			transverse = (float)DesignState.stiffenerTorsionTransverse[index];
			longitudinal = (float)DesignState.stiffenerTorsionLongitudinal[index];
			combination = DesignState.stiffenerTorsionCombination[index];
			axial = (float)DesignState.stiffenerTorsionAxial[index];
			torsion = (float)DesignState.stiffenerTorsion[index];
			shear = (float)DesignState.stiffenerTorsionShear[index];
			spacing = (float)DesignState.stiffenerTorsionSpacing[index];
			flag = DesignState.stiffenerTorsionFlag[index];
			status = (byte)DesignState.stiffenerShearTorsionStatus[index];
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
			if (DesignState.stiffenerFlexureArea == null || index < 1 || index > DesignState.stiffenerCount)
			{
				return 1;
			}
			flexureArea = (float)DesignState.stiffenerFlexureArea[index];
			torsionArea = (float)DesignState.stiffenerTorsionLongitudinal[index];
			torsionTransverse = (float)DesignState.stiffenerTorsionTransverse[index];
			shearY = (float)DesignState.stiffenerShearAreaY[index];
			shearZ = (float)DesignState.stiffenerShearAreaZ[index];
			spacing = (float)Math.Min(DesignState.stiffenerShearSpacingY[index], DesignState.stiffenerShearSpacingZ[index]);
			flexureStatus = (byte)DesignState.stiffenerFlexureStatus[index];
			shearStatus = (byte)DesignState.stiffenerShearTorsionStatus[index];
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
				using (BinaryReader reader = new BinaryReader(File.OpenRead(ResultsFile(path))))
				{
					if (reader.ReadString() != ResultsFileTag)
					{
						return 1;
					}
					DesignState.designCompleted = reader.ReadByte();
					DesignState.nodeCount = reader.ReadInt16();
					DesignState.plateCount = reader.ReadInt16();
					DesignState.stiffenerCount = reader.ReadInt16();
					DesignState.combinationCount = reader.ReadInt16();
					DesignState.combinationLevels = (short[])ReadArray(reader);
					DesignState.plateCurtains = (short[])ReadArray(reader);
					DesignState.maxDx = (double[])ReadArray(reader);
					DesignState.maxDxCombination = (short[])ReadArray(reader);
					DesignState.minDx = (double[])ReadArray(reader);
					DesignState.minDxCombination = (short[])ReadArray(reader);
					DesignState.maxDy = (double[])ReadArray(reader);
					DesignState.maxDyCombination = (short[])ReadArray(reader);
					DesignState.minDy = (double[])ReadArray(reader);
					DesignState.minDyCombination = (short[])ReadArray(reader);
					DesignState.maxDz = (double[])ReadArray(reader);
					DesignState.maxDzCombination = (short[])ReadArray(reader);
					DesignState.minDz = (double[])ReadArray(reader);
					DesignState.minDzCombination = (short[])ReadArray(reader);
					DesignState.plateMomentH = (double[])ReadArray(reader);
					DesignState.plateAxialH = (double[])ReadArray(reader);
					DesignState.plateMomentV = (double[])ReadArray(reader);
					DesignState.plateAxialV = (double[])ReadArray(reader);
					DesignState.plateSteelAreas = (double[,])ReadArray(reader);
					DesignState.plateSteelRatios = (double[,])ReadArray(reader);
					DesignState.plateCombinations = (short[,])ReadArray(reader);
					DesignState.plateStatuses = (short[,])ReadArray(reader);
					DesignState.stiffenerTorsionFlag = (byte[])ReadArray(reader);
					DesignState.stiffenerFlexureArea = (double[])ReadArray(reader);
					DesignState.stiffenerFlexureRatio = (float[])ReadArray(reader);
					DesignState.stiffenerFlexureCombination = (short[])ReadArray(reader);
					DesignState.stiffenerMoment2 = (double[])ReadArray(reader);
					DesignState.stiffenerMoment3 = (double[])ReadArray(reader);
					DesignState.stiffenerFlexureAxial = (double[])ReadArray(reader);
					DesignState.stiffenerFlexureStatus = (short[])ReadArray(reader);
					DesignState.stiffenerShearAreaY = (double[])ReadArray(reader);
					DesignState.stiffenerShearCombinationY = (short[])ReadArray(reader);
					DesignState.stiffenerShearAxialY = (double[])ReadArray(reader);
					DesignState.stiffenerShearTorsionY = (double[])ReadArray(reader);
					DesignState.stiffenerShearY = (double[])ReadArray(reader);
					DesignState.stiffenerShearSpacingY = (double[])ReadArray(reader);
					DesignState.stiffenerShearAreaZ = (double[])ReadArray(reader);
					DesignState.stiffenerShearCombinationZ = (short[])ReadArray(reader);
					DesignState.stiffenerShearAxialZ = (double[])ReadArray(reader);
					DesignState.stiffenerShearTorsionZ = (double[])ReadArray(reader);
					DesignState.stiffenerShearZ = (double[])ReadArray(reader);
					DesignState.stiffenerShearSpacingZ = (double[])ReadArray(reader);
					DesignState.stiffenerTorsionTransverse = (double[])ReadArray(reader);
					DesignState.stiffenerTorsionLongitudinal = (double[])ReadArray(reader);
					DesignState.stiffenerTorsionCombination = (short[])ReadArray(reader);
					DesignState.stiffenerTorsionAxial = (double[])ReadArray(reader);
					DesignState.stiffenerTorsion = (double[])ReadArray(reader);
					DesignState.stiffenerTorsionShear = (double[])ReadArray(reader);
					DesignState.stiffenerTorsionSpacing = (double[])ReadArray(reader);
					DesignState.stiffenerShearTorsionStatus = (short[])ReadArray(reader);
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
				using (BinaryWriter writer = new BinaryWriter(File.Create(ResultsFile(path))))
				{
					writer.Write(ResultsFileTag);
					writer.Write(DesignState.designCompleted);
					writer.Write(DesignState.nodeCount);
					writer.Write(DesignState.plateCount);
					writer.Write(DesignState.stiffenerCount);
					writer.Write(DesignState.combinationCount);
					foreach (Array values in new Array[]
					{
						DesignState.combinationLevels, DesignState.plateCurtains,
						DesignState.maxDx, DesignState.maxDxCombination, DesignState.minDx, DesignState.minDxCombination,
						DesignState.maxDy, DesignState.maxDyCombination, DesignState.minDy, DesignState.minDyCombination,
						DesignState.maxDz, DesignState.maxDzCombination, DesignState.minDz, DesignState.minDzCombination,
						DesignState.plateMomentH, DesignState.plateAxialH, DesignState.plateMomentV, DesignState.plateAxialV,
						DesignState.plateSteelAreas, DesignState.plateSteelRatios, DesignState.plateCombinations, DesignState.plateStatuses,
						DesignState.stiffenerTorsionFlag, DesignState.stiffenerFlexureArea, DesignState.stiffenerFlexureRatio, DesignState.stiffenerFlexureCombination,
						DesignState.stiffenerMoment2, DesignState.stiffenerMoment3, DesignState.stiffenerFlexureAxial, DesignState.stiffenerFlexureStatus,
						DesignState.stiffenerShearAreaY, DesignState.stiffenerShearCombinationY, DesignState.stiffenerShearAxialY, DesignState.stiffenerShearTorsionY, DesignState.stiffenerShearY, DesignState.stiffenerShearSpacingY,
						DesignState.stiffenerShearAreaZ, DesignState.stiffenerShearCombinationZ, DesignState.stiffenerShearAxialZ, DesignState.stiffenerShearTorsionZ, DesignState.stiffenerShearZ, DesignState.stiffenerShearSpacingZ,
						DesignState.stiffenerTorsionTransverse, DesignState.stiffenerTorsionLongitudinal, DesignState.stiffenerTorsionCombination, DesignState.stiffenerTorsionAxial, DesignState.stiffenerTorsion, DesignState.stiffenerTorsionShear,
						DesignState.stiffenerTorsionSpacing, DesignState.stiffenerShearTorsionStatus
					})
					{
						WriteArray(writer, values);
					}
				}
				line++;
				return 0;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				return 1;
			}
		}

		/// <summary>
		/// ACI 318-11 8.5.1: Ec = wc^1.5 33 sqrt(f'c) (lb/ft3, psi), given back as multiplier
		/// and exponent of Ec = multiplier f'c^exponent in the input units.
		/// </summary>
		public static byte GetConcreteModulusParameters(float unitWeight, float compressiveStrength, byte precast, ref float multiplier, ref float exponent)
		{
			unitWeight *= Weight; compressiveStrength *= Stress;
			if (DesignState.stressFactor <= 0f || unitWeight <= 0f)
			{
				return 1;
			}
			double wc = unitWeight * DesignState.densityFactor;
			multiplier = (float)(33.0 * Math.Pow(wc, 1.5) / Math.Sqrt(DesignState.stressFactor));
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
			DesignState.crackingRatiosEnabled = crackingRatios;
			return 0;
		}

		/// <summary>
		/// One of the three parts of a plate element's minimum and shear steel (1 horizontal, 2
		/// vertical, 3 vertical over the length): area per length, ratio (percent), Vu, phi Vc,
		/// combination and status.
		/// </summary>
		public static byte GetPlateShearSteel(byte part, int index, ref float area, ref float ratio, ref float shear, ref float capacity, ref short combination, ref byte status)
		{
			if (DesignState.plateShearSteelAreas == null || index < 1 || index > DesignState.plateCount || part < 1 || part > 3)
			{
				return 1;
			}
			area = (float)DesignState.plateShearSteelAreas[index, part];
			ratio = (float)DesignState.plateShearSteelRatios[index, part];
			shear = (float)DesignState.plateShears[index, part];
			capacity = (float)DesignState.plateShearCapacities[index, part];
			combination = DesignState.plateShearCombinations[index, part];
			status = (byte)DesignState.plateShearStatuses[index, part];
			return 0;
		}

		/// <summary>
		/// The flexural design of one direction (1 horizontal, 2 vertical) of a plate element,
		/// before the minimum is applied: area per length, ratio (percent), combination, status.
		/// </summary>
		public static byte GetPlateFlexureSteel(byte direction, int index, ref float area, ref float ratio, ref short combination, ref byte status)
		{
			if (DesignState.plateFlexureAreaH == null || index < 1 || index > DesignState.plateCount || direction < 1 || direction > 2)
			{
				return 1;
			}
			if (direction == 1)
			{
				area = (float)DesignState.plateFlexureAreaH[index];
				ratio = DesignState.plateFlexureRatioH[index];
				combination = DesignState.plateFlexureCombinationH[index];
				status = (byte)DesignState.plateFlexureStatusH[index];
			}
			else
			{
				area = (float)DesignState.plateFlexureAreaV[index];
				ratio = DesignState.plateFlexureRatioV[index];
				combination = DesignState.plateFlexureCombinationV[index];
				status = (byte)DesignState.plateFlexureStatusV[index];
			}
			return 0;
		}

		/// <summary>
		/// The cracked-stiffness ratios of one plate element for one combination, as kept by the
		/// design when the cracking option is on.
		/// </summary>
		public static byte GetCrackingRatios(int index, short combination, byte unused, ref float ratio1, ref float ratio2)
		{
			if (DesignState.floatGridE == null || index < 1 || index > DesignState.plateCount || combination < 1 || combination > DesignState.combinationCount)
			{
				return 1;
			}
			ratio1 = DesignState.floatGridE[index, combination];
			ratio2 = DesignState.floatGridF[index, combination];
			return 0;
		}

		/// <summary>
		/// Sets the cracked-stiffness ratios of one plate element for one combination.
		/// </summary>
		public static byte SetCrackingRatios(int index, short combination, float ratio1, float ratio2)
		{
			if (DesignState.floatGridE == null || index < 1 || index > DesignState.plateCount || combination < 1 || combination > DesignState.combinationCount)
			{
				return 1;
			}
			DesignState.floatGridE[index, combination] = ratio1;
			DesignState.floatGridF[index, combination] = ratio2;
			return 0;
		}

		private static string ResultsFile(string path)
		{
			return Directory.Exists(path) ? Path.Combine(path, "wall0053.res") : path;
		}

		/// <summary>
		/// An array as its element type code (0 none, 1 byte, 2 short, 3 float, 4 double), rank,
		/// lengths and values.
		/// </summary>
		private static void WriteArray(BinaryWriter writer, Array values)
		{
			if (values == null)
			{
				writer.Write((byte)0);
				return;
			}
			Type type = values.GetType().GetElementType();
			writer.Write((byte)(type == typeof(byte) ? 1 : type == typeof(short) ? 2 : type == typeof(float) ? 3 : 4));
			writer.Write((byte)values.Rank);
			for (int dimension = 0; dimension < values.Rank; dimension++)
			{
				writer.Write(values.GetLength(dimension));
			}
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
			Type type = code == 1 ? typeof(byte) : code == 2 ? typeof(short) : code == 3 ? typeof(float) : typeof(double);
			int[] lengths = new int[reader.ReadByte()];
			for (int dimension = 0; dimension < lengths.Length; dimension++)
			{
				lengths[dimension] = reader.ReadInt32();
			}
			Array values = Array.CreateInstance(type, lengths);
			int[] at = new int[lengths.Length];
			for (int i = 0; i < values.Length; i++)
			{
				object value = code == 1 ? reader.ReadByte() : code == 2 ? reader.ReadInt16() : code == 3 ? (object)reader.ReadSingle() : reader.ReadDouble();
				values.SetValue(value, at);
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
