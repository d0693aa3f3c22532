#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Support;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace App.Csa04Design
{
	/// <summary>
	/// The CSA A23.3-04 design engine behind CsaDesign: every facade member forwards here. Inputs
	/// are stored 1-based in DesignModule and taken in the units chosen by SetEngineUnits (metric: kN, m,
	/// kN/m2 and kN/m3; otherwise kip, ft, kip/ft2 and kip/ft3); the design itself works in N,
	/// mm and MPa. Members return 0 on success and 1 on error.
	/// </summary>
	internal static class MessageLogger
	{
		private const string ResultsFileTag = "App.Sections2.wall0053";

		/// <summary>
		/// Routes the message through the legacy engine's error path.
		/// </summary>
		private static void PostMessage(string a)
		{
			App.Support.LegacyEngineState.ThrowLegacyError(a);
		}

		/// <summary>
		/// Runs the design over the analysis results of the input's solver, in the progress window
		/// when showForms is set. A failed or cancelled run leaves the design status at 0.
		/// </summary>
		public static byte RunDesign(bool showForms, DesignInput input)
		{
			DesignModule.DesignCompletedFlag = 0;
			DesignModule.ErrorText = "";
			DesignModule.DesignState = 0;
			DesignModule.FormLoadedFlag = 0;
			DesignModule.ActiveSettings = input.Solver;
			if (showForms)
			{
				DesignFormHost.ResetDesignForm();
				DesignFormHost.frmDesign.ShowDialog();
			}
			else if (ServiceLoadModule.RunDesign(input) == 0)
			{
				DesignModule.DesignCompletedFlag = 1;
			}
			if (DesignModule.DesignCompletedFlag == 0 && !string.IsNullOrEmpty(DesignModule.ErrorText))
			{
				input.Post(DesignModule.ErrorText);
			}
			return 0;
		}

		/// <summary>
		/// Clears the model and results of the previous run.
		/// </summary>
		public static byte ClearModel()
		{
			ServiceLoadModule.ResetSessionData();
			ServiceLoadModule.ClearResultArrays();
			return 0;
		}

		/// <summary>
		/// Status 1 when the last design run (or the loaded results) completed.
		/// </summary>
		public static byte GetDesignStatus(ref byte state)
		{
			state = DesignModule.DesignCompletedFlag;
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
		/// Sets the unit factors from the input units to N, mm and MPa and the code constants.
		/// </summary>
		public static byte SetEngineUnits(byte metric)
		{
			WallDesignDefaults.LoadDefaultParameters();
			metricUnits = metric;
			if (metric == 1)
			{
				DesignModule.LengthFactor = 1000f; // m to mm
				DesignModule.StressFactor = 0.001f; // kN/m2 to MPa
				DesignModule.ForcePerLengthFactor = 1f; // kN/m to N/mm
				DesignModule.MomentPerLengthFactor = 1000f; // kN m/m to N mm/mm
				DesignModule.ForceFactor = 1000f; // kN to N
				DesignModule.MomentFactor = 1.0e6f; // kN m to N mm
				DesignModule.DensityFactor = 101.9716f; // kN/m3 to kg/m3
				DesignModule.AreaPerLengthFactor = 0.001f; // mm2/mm to m2/m
				DesignModule.TransverseAreaPerLengthFactor = 0.001f;
				DesignModule.AreaFactor = 1.0e-6f; // mm2 to m2
			}
			else
			{
				DesignModule.LengthFactor = 304.8f;
				DesignModule.StressFactor = 0.04788026f;
				DesignModule.ForcePerLengthFactor = 14.59390f;
				DesignModule.MomentPerLengthFactor = 4448.222f;
				DesignModule.ForceFactor = 4448.222f;
				DesignModule.MomentFactor = 1355818f;
				DesignModule.DensityFactor = 16018.46f;
				DesignModule.AreaPerLengthFactor = 0.003280840f; // mm2/mm to ft2/ft
				DesignModule.TransverseAreaPerLengthFactor = 0.003280840f;
				DesignModule.AreaFactor = 1.076391e-5f; // mm2 to ft2
			}
			DesignModule.FloatValueKz = 1f;
			return 0;
		}

		public static byte SetNumberOfNodes(int count)
		{
			DesignModule.NodeCount = checked((short)count);
			return 0;
		}

		public static byte SetNumberOfPlates(int count)
		{
			DesignModule.PlateCount = checked((short)count);
			DesignModule.PlateThickness = new float[count + 1];
			DesignModule.PlateConcreteStrength = new double[count + 1];
			DesignModule.PlatePrecast = new byte[count + 1];
			DesignModule.PlateYieldStrength = new double[count + 1];
			DesignModule.PlateSteelModulus = new double[count + 1];
			DesignModule.PlateMinHorizontalRatio = new double[count + 1];
			DesignModule.PlateMaxHorizontalRatio = new double[count + 1];
			DesignModule.PlateMinVerticalRatio = new double[count + 1];
			DesignModule.PlateMaxVerticalRatio = new double[count + 1];
			DesignModule.PlateCurtains = new short[count + 1];
			DesignModule.PlateCovers = new float[count + 1, 5];
			DesignModule.PlateOneCurtainInThickWalls = new byte[count + 1];
			DesignModule.PlateAllowBelowMinimum = new byte[count + 1];
			DesignModule.PlateConcreteModulus = new double[count + 1];
			DesignModule.PlateUnitWeight = new double[count + 1];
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
			if (index < 1 || index > DesignModule.PlateCount)
			{
				return 1;
			}
			DesignModule.PlateThickness[index] = thickness;
			DesignModule.PlateConcreteStrength[index] = compressiveStrength;
			DesignModule.PlateConcreteModulus[index] = concreteModulus;
			DesignModule.PlateUnitWeight[index] = unitWeight;
			DesignModule.PlatePrecast[index] = precast;
			DesignModule.PlateYieldStrength[index] = yieldStrength;
			DesignModule.PlateSteelModulus[index] = steelModulus;
			DesignModule.PlateMinHorizontalRatio[index] = minHorizontal;
			DesignModule.PlateMaxHorizontalRatio[index] = maxHorizontal;
			DesignModule.PlateMinVerticalRatio[index] = minVertical;
			DesignModule.PlateMaxVerticalRatio[index] = maxVertical;
			DesignModule.PlateCurtains[index] = curtains;
			DesignModule.PlateOneCurtainInThickWalls[index] = oneCurtainInThickWalls;
			DesignModule.PlateAllowBelowMinimum[index] = allowBelowMinimum;
			DesignModule.PlateCovers[index, 1] = coverHorizontal;
			DesignModule.PlateCovers[index, 2] = coverVertical;
			DesignModule.PlateCovers[index, 3] = coverHorizontal2;
			DesignModule.PlateCovers[index, 4] = coverVertical2;
			return 0;
		}

		public static byte SetNumberOfStiffeners(int count)
		{
			DesignModule.StiffenerCount = checked((short)count);
			DesignModule.StiffenerSectionType = new short[count + 1];
			DesignModule.StiffenerWebHeight = new double[count + 1];
			DesignModule.StiffenerWebWidth = new double[count + 1];
			DesignModule.StiffenerConcreteStrength = new double[count + 1];
			DesignModule.StiffenerPrecast = new byte[count + 1];
			DesignModule.StiffenerUnitWeight = new double[count + 1];
			DesignModule.StiffenerYieldStrength = new double[count + 1];
			DesignModule.StiffenerSteelModulus = new double[count + 1];
			DesignModule.StiffenerMinRatio = new double[count + 1];
			DesignModule.StiffenerMaxRatio = new double[count + 1];
			DesignModule.StiffenerBarArrangement = new short[count + 1];
			DesignModule.StiffenerLongitudinalCovers = new float[count + 1, 3];
			DesignModule.StiffenerTransverseCovers = new float[count + 1, 3];
			DesignModule.StiffenerProjection = new byte[count + 1];
			DesignModule.StiffenerFlangeWidths = new double[count + 1, 3];
			DesignModule.StiffenerFlangeThicknesses = new double[count + 1, 3];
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
			if (index < 1 || index > DesignModule.StiffenerCount)
			{
				return 1;
			}
			DesignModule.StiffenerSectionType[index] = sectionType;
			DesignModule.StiffenerProjection[index] = projection;
			DesignModule.StiffenerWebHeight[index] = webHeight;
			DesignModule.StiffenerWebWidth[index] = webWidth;
			DesignModule.StiffenerFlangeWidths[index, 1] = leftFlangeWidth;
			DesignModule.StiffenerFlangeThicknesses[index, 1] = leftFlangeThickness;
			DesignModule.StiffenerFlangeWidths[index, 2] = rightFlangeWidth;
			DesignModule.StiffenerFlangeThicknesses[index, 2] = rightFlangeThickness;
			DesignModule.StiffenerConcreteStrength[index] = compressiveStrength;
			DesignModule.StiffenerPrecast[index] = precast;
			DesignModule.StiffenerUnitWeight[index] = unitWeight;
			DesignModule.StiffenerYieldStrength[index] = yieldStrength;
			DesignModule.StiffenerSteelModulus[index] = steelModulus;
			DesignModule.StiffenerMinRatio[index] = minRatio;
			DesignModule.StiffenerMaxRatio[index] = maxRatio;
			DesignModule.StiffenerBarArrangement[index] = arrangement;
			DesignModule.StiffenerLongitudinalCovers[index, 1] = longitudinalLeftRight;
			DesignModule.StiffenerLongitudinalCovers[index, 2] = longitudinalTopBottom;
			DesignModule.StiffenerTransverseCovers[index, 1] = transverseLeftRight;
			DesignModule.StiffenerTransverseCovers[index, 2] = transverseTopBottom;
			return 0;
		}

		public static byte SetNumberOfLoadCombinations(int count)
		{
			DesignModule.CombinationCount = checked((short)count);
			DesignModule.CombinationLevels = new short[count + 1];
			return 0;
		}

		/// <summary>
		/// The level of one combination: 0 service, 1 ultimate.
		/// </summary>
		public static byte SetCombinationLevel(short combination, byte level)
		{
			if (combination < 1 || combination > DesignModule.CombinationCount)
			{
				return 1;
			}
			DesignModule.CombinationLevels[combination] = level;
			return 0;
		}

		/// <summary>
		/// Service envelope of one node: minimum then maximum of dx, dy and dz, each with its
		/// combination.
		/// </summary>
		public static byte GetEnvelopedNodeDisplacements(int node, ref float minDx, ref short minDxCombination, ref float maxDx, ref short maxDxCombination, ref float minDy, ref short minDyCombination, ref float maxDy, ref short maxDyCombination, ref float minDz, ref short minDzCombination, ref float maxDz, ref short maxDzCombination)
		{
			if (DesignModule.MaxDx == null || node < 1 || node >= DesignModule.MaxDx.Length)
			{
				return 1;
			}
			minDx = (float)DesignModule.MinDx[node];
			minDxCombination = DesignModule.MinDxCombination[node];
			maxDx = (float)DesignModule.MaxDx[node];
			maxDxCombination = DesignModule.MaxDxCombination[node];
			minDy = (float)DesignModule.MinDy[node];
			minDyCombination = DesignModule.MinDyCombination[node];
			maxDy = (float)DesignModule.MaxDy[node];
			maxDyCombination = DesignModule.MaxDyCombination[node];
			minDz = (float)DesignModule.MinDz[node];
			minDzCombination = DesignModule.MinDzCombination[node];
			maxDz = (float)DesignModule.MaxDz[node];
			maxDzCombination = DesignModule.MaxDzCombination[node];
			return 0;
		}

		/// <summary>
		/// Design of one plate element: number of curtains, then for the horizontal steel its area
		/// per length, ratio (percent), Pu and Mu per length, combination and status, then the same
		/// for the vertical steel.
		/// </summary>
		public static byte GetPlateDesign(int index, ref byte curtains, ref float areaH, ref float ratioH, ref float axialH, ref float momentH, ref short combinationH, ref byte statusH, ref float areaV, ref float ratioV, ref float axialV, ref float momentV, ref short combinationV, ref byte statusV)
		{
			if (DesignModule.PlateSteelAreas == null || index < 1 || index > DesignModule.PlateCount)
			{
				return 1;
			}
			curtains = (byte)DesignModule.PlateCurtains[index];
			areaH = (float)DesignModule.PlateSteelAreas[index, 1];
			ratioH = (float)DesignModule.PlateSteelRatios[index, 1];
			axialH = (float)DesignModule.PlateAxialH[index];
			momentH = (float)DesignModule.PlateMomentH[index];
			combinationH = DesignModule.PlateCombinations[index, 1];
			statusH = (byte)DesignModule.PlateStatuses[index, 1];
			areaV = (float)DesignModule.PlateSteelAreas[index, 2];
			ratioV = (float)DesignModule.PlateSteelRatios[index, 2];
			axialV = (float)DesignModule.PlateAxialV[index];
			momentV = (float)DesignModule.PlateMomentV[index];
			combinationV = DesignModule.PlateCombinations[index, 2];
			statusV = (byte)DesignModule.PlateStatuses[index, 2];
			areaH /= SectionLength * SectionLength; areaV /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Flexure of one stiffener: steel area, ratio (percent), combination, the two moments,
		/// Pu and the status.
		/// </summary>
		public static byte GetStiffenerFlexure(int index, ref float area, ref float ratio, ref short combination, ref float moment2, ref float moment3, ref float axial, ref byte status)
		{
			if (DesignModule.StiffenerFlexureArea == null || index < 1 || index > DesignModule.StiffenerCount)
			{
				return 1;
			}
			area = (float)DesignModule.StiffenerFlexureArea[index];
			ratio = DesignModule.StiffenerFlexureRatio[index];
			combination = DesignModule.StiffenerFlexureCombination[index];
			axial = (float)DesignModule.StiffenerFlexureAxial[index];
			moment2 = (float)DesignModule.StiffenerMoment2[index];
			moment3 = (float)DesignModule.StiffenerMoment3[index];
			status = (byte)DesignModule.StiffenerFlexureStatus[index];
			area /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Shear of one stiffener in its two directions: for each the steel area per length,
		/// combination, Pu, Vu, the torsion Tu and the largest spacing, then the status.
		/// </summary>
		public static byte GetStiffenerShear(int index, ref float area1, ref short combination1, ref float axial1, ref float shear1, ref float moment1, ref float spacing1, ref float area2, ref short combination2, ref float axial2, ref float shear2, ref float moment2, ref float spacing2, ref byte status)
		{
			if (DesignModule.StiffenerShearAreaY == null || index < 1 || index > DesignModule.StiffenerCount)
			{
				return 1;
			}
			area1 = (float)DesignModule.StiffenerShearAreaY[index];
			combination1 = DesignModule.StiffenerShearCombinationY[index];
			axial1 = (float)DesignModule.StiffenerShearAxialY[index];
			moment1 = (float)DesignModule.StiffenerShearTorsionY[index];
			shear1 = (float)DesignModule.StiffenerShearY[index];
			spacing1 = (float)DesignModule.StiffenerShearSpacingY[index];
			area2 = (float)DesignModule.StiffenerShearAreaZ[index];
			combination2 = DesignModule.StiffenerShearCombinationZ[index];
			axial2 = (float)DesignModule.StiffenerShearAxialZ[index];
			moment2 = (float)DesignModule.StiffenerShearTorsionZ[index];
			shear2 = (float)DesignModule.StiffenerShearZ[index];
			spacing2 = (float)DesignModule.StiffenerShearSpacingZ[index];
			status = (byte)DesignModule.StiffenerShearTorsionStatus[index];
			area1 /= SectionLength * SectionLength; area2 /= SectionLength * SectionLength; spacing1 /= SectionLength; spacing2 /= SectionLength;
			return 0;
		}

		/// <summary>
		/// Torsion of one stiffener: transverse steel per length, longitudinal steel, combination,
		/// Pu, Vu, Tu, the largest spacing, the torsion flag and the status.
		/// </summary>
		public static byte GetStiffenerTorsion(int index, ref float transverse, ref float longitudinal, ref short combination, ref float axial, ref float shear, ref float torsion, ref float spacing, ref byte flag, ref byte status)
		{
			if (DesignModule.StiffenerTorsionTransverse == null || index < 1 || index > DesignModule.StiffenerCount)
			{
				return 1;
			}
			transverse = (float)DesignModule.StiffenerTorsionTransverse[index];
			longitudinal = (float)DesignModule.StiffenerTorsionLongitudinal[index];
			combination = DesignModule.StiffenerTorsionCombination[index];
			axial = (float)DesignModule.StiffenerTorsionAxial[index];
			torsion = (float)DesignModule.StiffenerTorsion[index];
			shear = (float)DesignModule.StiffenerTorsionShear[index];
			spacing = (float)DesignModule.StiffenerTorsionSpacing[index];
			flag = DesignModule.StiffenerTorsionFlag[index];
			status = (byte)DesignModule.StiffenerShearTorsionStatus[index];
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
			if (DesignModule.StiffenerFlexureArea == null || index < 1 || index > DesignModule.StiffenerCount)
			{
				return 1;
			}
			flexureArea = (float)DesignModule.StiffenerFlexureArea[index];
			torsionArea = (float)DesignModule.StiffenerTorsionLongitudinal[index];
			torsionTransverse = (float)DesignModule.StiffenerTorsionTransverse[index];
			shearY = (float)DesignModule.StiffenerShearAreaY[index];
			shearZ = (float)DesignModule.StiffenerShearAreaZ[index];
			spacing = (float)Math.Min(DesignModule.StiffenerShearSpacingY[index], DesignModule.StiffenerShearSpacingZ[index]);
			flexureStatus = (byte)DesignModule.StiffenerFlexureStatus[index];
			shearStatus = (byte)DesignModule.StiffenerShearTorsionStatus[index];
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
					DesignModule.DesignCompletedFlag = reader.ReadByte();
					DesignModule.NodeCount = reader.ReadInt16();
					DesignModule.PlateCount = reader.ReadInt16();
					DesignModule.StiffenerCount = reader.ReadInt16();
					DesignModule.CombinationCount = reader.ReadInt16();
					DesignModule.CombinationLevels = (short[])ReadArray(reader);
					DesignModule.PlateCurtains = (short[])ReadArray(reader);
					DesignModule.MaxDx = (double[])ReadArray(reader);
					DesignModule.MaxDxCombination = (short[])ReadArray(reader);
					DesignModule.MinDx = (double[])ReadArray(reader);
					DesignModule.MinDxCombination = (short[])ReadArray(reader);
					DesignModule.MaxDy = (double[])ReadArray(reader);
					DesignModule.MaxDyCombination = (short[])ReadArray(reader);
					DesignModule.MinDy = (double[])ReadArray(reader);
					DesignModule.MinDyCombination = (short[])ReadArray(reader);
					DesignModule.MaxDz = (double[])ReadArray(reader);
					DesignModule.MaxDzCombination = (short[])ReadArray(reader);
					DesignModule.MinDz = (double[])ReadArray(reader);
					DesignModule.MinDzCombination = (short[])ReadArray(reader);
					DesignModule.PlateMomentH = (double[])ReadArray(reader);
					DesignModule.PlateAxialH = (double[])ReadArray(reader);
					DesignModule.PlateMomentV = (double[])ReadArray(reader);
					DesignModule.PlateAxialV = (double[])ReadArray(reader);
					DesignModule.PlateSteelAreas = (double[,])ReadArray(reader);
					DesignModule.PlateSteelRatios = (double[,])ReadArray(reader);
					DesignModule.PlateCombinations = (short[,])ReadArray(reader);
					DesignModule.PlateStatuses = (short[,])ReadArray(reader);
					DesignModule.StiffenerTorsionFlag = (byte[])ReadArray(reader);
					DesignModule.StiffenerFlexureArea = (double[])ReadArray(reader);
					DesignModule.StiffenerFlexureRatio = (float[])ReadArray(reader);
					DesignModule.StiffenerFlexureCombination = (short[])ReadArray(reader);
					DesignModule.StiffenerMoment2 = (double[])ReadArray(reader);
					DesignModule.StiffenerMoment3 = (double[])ReadArray(reader);
					DesignModule.StiffenerFlexureAxial = (double[])ReadArray(reader);
					DesignModule.StiffenerFlexureStatus = (short[])ReadArray(reader);
					DesignModule.StiffenerShearAreaY = (double[])ReadArray(reader);
					DesignModule.StiffenerShearCombinationY = (short[])ReadArray(reader);
					DesignModule.StiffenerShearAxialY = (double[])ReadArray(reader);
					DesignModule.StiffenerShearTorsionY = (double[])ReadArray(reader);
					DesignModule.StiffenerShearY = (double[])ReadArray(reader);
					DesignModule.StiffenerShearSpacingY = (double[])ReadArray(reader);
					DesignModule.StiffenerShearAreaZ = (double[])ReadArray(reader);
					DesignModule.StiffenerShearCombinationZ = (short[])ReadArray(reader);
					DesignModule.StiffenerShearAxialZ = (double[])ReadArray(reader);
					DesignModule.StiffenerShearTorsionZ = (double[])ReadArray(reader);
					DesignModule.StiffenerShearZ = (double[])ReadArray(reader);
					DesignModule.StiffenerShearSpacingZ = (double[])ReadArray(reader);
					DesignModule.StiffenerTorsionTransverse = (double[])ReadArray(reader);
					DesignModule.StiffenerTorsionLongitudinal = (double[])ReadArray(reader);
					DesignModule.StiffenerTorsionCombination = (short[])ReadArray(reader);
					DesignModule.StiffenerTorsionAxial = (double[])ReadArray(reader);
					DesignModule.StiffenerTorsion = (double[])ReadArray(reader);
					DesignModule.StiffenerTorsionShear = (double[])ReadArray(reader);
					DesignModule.StiffenerTorsionSpacing = (double[])ReadArray(reader);
					DesignModule.StiffenerShearTorsionStatus = (short[])ReadArray(reader);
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
					writer.Write(DesignModule.DesignCompletedFlag);
					writer.Write(DesignModule.NodeCount);
					writer.Write(DesignModule.PlateCount);
					writer.Write(DesignModule.StiffenerCount);
					writer.Write(DesignModule.CombinationCount);
					foreach (Array values in new Array[]
					{
						DesignModule.CombinationLevels, DesignModule.PlateCurtains,
						DesignModule.MaxDx, DesignModule.MaxDxCombination, DesignModule.MinDx, DesignModule.MinDxCombination,
						DesignModule.MaxDy, DesignModule.MaxDyCombination, DesignModule.MinDy, DesignModule.MinDyCombination,
						DesignModule.MaxDz, DesignModule.MaxDzCombination, DesignModule.MinDz, DesignModule.MinDzCombination,
						DesignModule.PlateMomentH, DesignModule.PlateAxialH, DesignModule.PlateMomentV, DesignModule.PlateAxialV,
						DesignModule.PlateSteelAreas, DesignModule.PlateSteelRatios, DesignModule.PlateCombinations, DesignModule.PlateStatuses,
						DesignModule.StiffenerTorsionFlag, DesignModule.StiffenerFlexureArea, DesignModule.StiffenerFlexureRatio, DesignModule.StiffenerFlexureCombination,
						DesignModule.StiffenerMoment2, DesignModule.StiffenerMoment3, DesignModule.StiffenerFlexureAxial, DesignModule.StiffenerFlexureStatus,
						DesignModule.StiffenerShearAreaY, DesignModule.StiffenerShearCombinationY, DesignModule.StiffenerShearAxialY, DesignModule.StiffenerShearTorsionY, DesignModule.StiffenerShearY, DesignModule.StiffenerShearSpacingY,
						DesignModule.StiffenerShearAreaZ, DesignModule.StiffenerShearCombinationZ, DesignModule.StiffenerShearAxialZ, DesignModule.StiffenerShearTorsionZ, DesignModule.StiffenerShearZ, DesignModule.StiffenerShearSpacingZ,
						DesignModule.StiffenerTorsionTransverse, DesignModule.StiffenerTorsionLongitudinal, DesignModule.StiffenerTorsionCombination, DesignModule.StiffenerTorsionAxial, DesignModule.StiffenerTorsion, DesignModule.StiffenerTorsionShear,
						DesignModule.StiffenerTorsionSpacing, DesignModule.StiffenerShearTorsionStatus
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
		/// CSA A23.3 8.6.2.3 with the density factor of 8.6.2.2: Ec = 4500 sqrt(f'c) (gamma_c /
		/// 2300)^1.5 (MPa, kg/m3), given back as multiplier and exponent of Ec = multiplier
		/// f'c^exponent in the input units.
		/// </summary>
		public static byte GetConcreteModulusParameters(float unitWeight, float compressiveStrength, byte precast, ref float multiplier, ref float exponent)
		{
			unitWeight *= Weight; compressiveStrength *= Stress;
			if (DesignModule.StressFactor <= 0f || unitWeight <= 0f)
			{
				return 1;
			}
			double density = unitWeight * DesignModule.DensityFactor;
			multiplier = (float)(4500.0 * Math.Pow(density / 2300.0, 1.5) / Math.Sqrt(DesignModule.StressFactor));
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
			DesignModule.CrackingRatiosEnabled = crackingRatios;
			return 0;
		}

		/// <summary>
		/// One of the three parts of a plate element's minimum and shear steel (1 horizontal, 2
		/// vertical, 3 vertical over the length): area per length, ratio (percent), Vu, phi Vc,
		/// combination and status.
		/// </summary>
		public static byte GetPlateShearSteel(byte part, int index, ref float area, ref float ratio, ref float shear, ref float capacity, ref short combination, ref byte status)
		{
			if (DesignModule.PlateShearSteelAreas == null || index < 1 || index > DesignModule.PlateCount || part < 1 || part > 3)
			{
				return 1;
			}
			area = (float)DesignModule.PlateShearSteelAreas[index, part];
			ratio = (float)DesignModule.PlateShearSteelRatios[index, part];
			shear = (float)DesignModule.PlateShears[index, part];
			capacity = (float)DesignModule.PlateShearCapacities[index, part];
			combination = DesignModule.PlateShearCombinations[index, part];
			status = (byte)DesignModule.PlateShearStatuses[index, part];
			return 0;
		}

		/// <summary>
		/// The flexural design of one direction (1 horizontal, 2 vertical) of a plate element,
		/// before the minimum is applied: area per length, ratio (percent), combination, status.
		/// </summary>
		public static byte GetPlateFlexureSteel(byte direction, int index, ref float area, ref float ratio, ref short combination, ref byte status)
		{
			if (DesignModule.PlateFlexureAreaH == null || index < 1 || index > DesignModule.PlateCount || direction < 1 || direction > 2)
			{
				return 1;
			}
			if (direction == 1)
			{
				area = (float)DesignModule.PlateFlexureAreaH[index];
				ratio = DesignModule.PlateFlexureRatioH[index];
				combination = DesignModule.PlateFlexureCombinationH[index];
				status = (byte)DesignModule.PlateFlexureStatusH[index];
			}
			else
			{
				area = (float)DesignModule.PlateFlexureAreaV[index];
				ratio = DesignModule.PlateFlexureRatioV[index];
				combination = DesignModule.PlateFlexureCombinationV[index];
				status = (byte)DesignModule.PlateFlexureStatusV[index];
			}
			return 0;
		}

		/// <summary>
		/// The cracked-stiffness ratios of one plate element for one combination, as kept by the
		/// design when the cracking option is on.
		/// </summary>
		public static byte GetCrackingRatios(int index, short combination, byte unused, ref float ratio1, ref float ratio2)
		{
			if (DesignModule.FloatGridIi == null || index < 1 || index > DesignModule.PlateCount || combination < 1 || combination > DesignModule.CombinationCount)
			{
				return 1;
			}
			ratio1 = DesignModule.FloatGridIi[index, combination];
			ratio2 = DesignModule.FloatGridIj[index, combination];
			return 0;
		}

		/// <summary>
		/// Sets the cracked-stiffness ratios of one plate element for one combination.
		/// </summary>
		public static byte SetCrackingRatios(int index, short combination, float ratio1, float ratio2)
		{
			if (DesignModule.FloatGridIi == null || index < 1 || index > DesignModule.PlateCount || combination < 1 || combination > DesignModule.CombinationCount)
			{
				return 1;
			}
			DesignModule.FloatGridIi[index, combination] = ratio1;
			DesignModule.FloatGridIj[index, combination] = ratio2;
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
