#pragma warning disable
using System;
using System.IO;
using App.Support;
using global::Microsoft.VisualBasic.CompilerServices;

namespace App.Sections
{
	/// <summary>
	/// The CSA A23.3-94 design engine behind CsaDesign: every facade member forwards here. Inputs
	/// are stored 1-based in DesignState and taken in the units chosen by SetEngineUnits (metric: kN, m,
	/// kN/m2 and kN/m3; otherwise kip, ft, kip/ft2 and kip/ft3); the design itself works in N,
	/// mm and MPa. Members return 0 on success and 1 on error.
	/// </summary>
	[StandardModule]
	internal sealed class LogHelper
	{
		private const string ResultsFileTag = "App.Sections.wall0053";

		/// <summary>
		/// Passes the message on to LegacyEngineState.ThrowLegacyError.
		/// </summary>
		private static void RaiseLegacyError(string message)
		{
			LegacyEngineState.ThrowLegacyError(message);
		}

		/// <summary>
		/// Runs the design over the analysis results of the input's solver, in the progress window
		/// when showForms is set. A failed or cancelled run leaves the design status at 0.
		/// </summary>
		public static byte RunDesign(bool showForms, DesignInput input)
		{
			DesignState.DesignSucceeded = 0;
			DesignState.ErrorMessage = "";
			DesignState.RunState = 0;
			DesignState.ShowProgress = 0;
			DesignState.Solver = input.Solver;
			if (showForms)
			{
				FormHolder.ResetForm();
				FormHolder.frmDesign.ShowDialog();
			}
			else if (DesignSearch.RunDesign(input) == 0)
			{
				DesignState.DesignSucceeded = 1;
			}
			if (DesignState.DesignSucceeded == 0 && !string.IsNullOrEmpty(DesignState.ErrorMessage))
			{
				input.Post(DesignState.ErrorMessage);
			}
			return 0;
		}

		/// <summary>
		/// Clears the model and results of the previous run.
		/// </summary>
		public static byte ClearModel()
		{
			DesignSearch.ResetState();
			DesignSearch.ReleaseArrays();
			return 0;
		}

		/// <summary>
		/// Status 1 when the last design run (or the loaded results) completed.
		/// </summary>
		public static byte GetDesignStatus(ref byte state)
		{
			state = DesignState.DesignSucceeded;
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
			DesignDefaults.InitializeDefaults();
			metricUnits = metric;
			if (metric == 1)
			{
				DesignState.LengthFactor = 1000f; // m to mm
				DesignState.StressFactor = 0.001f; // kN/m2 to MPa
				DesignState.ForcePerLengthFactor = 1f; // kN/m to N/mm
				DesignState.MomentPerLengthFactor = 1000f; // kN m/m to N mm/mm
				DesignState.ForceFactor = 1000f; // kN to N
				DesignState.MomentFactor = 1.0e6f; // kN m to N mm
				DesignState.DensityFactor = 101.9716f; // kN/m3 to kg/m3
				DesignState.AreaPerLengthFactor = 0.001f; // mm2/mm to m2/m
				DesignState.TransverseAreaPerLengthFactor = 0.001f;
				DesignState.AreaFactor = 1.0e-6f; // mm2 to m2
			}
			else
			{
				DesignState.LengthFactor = 304.8f;
				DesignState.StressFactor = 0.04788026f;
				DesignState.ForcePerLengthFactor = 14.59390f;
				DesignState.MomentPerLengthFactor = 4448.222f;
				DesignState.ForceFactor = 4448.222f;
				DesignState.MomentFactor = 1355818f;
				DesignState.DensityFactor = 16018.46f;
				DesignState.AreaPerLengthFactor = 0.003280840f; // mm2/mm to ft2/ft
				DesignState.TransverseAreaPerLengthFactor = 0.003280840f;
				DesignState.AreaFactor = 1.076391e-5f; // mm2 to ft2
			}
			DesignState.ScalarAJ = 1f;
			return 0;
		}

		public static byte SetNumberOfNodes(int count)
		{
			DesignState.NodeCount = checked((short)count);
			return 0;
		}

		public static byte SetNumberOfPlates(int count)
		{
			DesignState.PlateCount = checked((short)count);
			DesignState.PlateThickness = new float[count + 1];
			DesignState.PlateConcreteStrength = new double[count + 1];
			DesignState.PlatePrecast = new byte[count + 1];
			DesignState.PlateYieldStrength = new double[count + 1];
			DesignState.PlateSteelModulus = new double[count + 1];
			DesignState.PlateMinHorizontalRatio = new double[count + 1];
			DesignState.PlateMaxHorizontalRatio = new double[count + 1];
			DesignState.PlateMinVerticalRatio = new double[count + 1];
			DesignState.PlateMaxVerticalRatio = new double[count + 1];
			DesignState.PlateCurtains = new short[count + 1];
			DesignState.PlateCovers = new float[count + 1, 5];
			DesignState.PlateOneCurtainInThickWalls = new byte[count + 1];
			DesignState.PlateAllowBelowMinimum = new byte[count + 1];
			DesignState.PlateConcreteModulus = new double[count + 1];
			DesignState.PlateUnitWeight = new double[count + 1];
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
			if (index < 1 || index > DesignState.PlateCount)
			{
				return 1;
			}
			DesignState.PlateThickness[index] = thickness;
			DesignState.PlateConcreteStrength[index] = compressiveStrength;
			DesignState.PlateConcreteModulus[index] = concreteModulus;
			DesignState.PlateUnitWeight[index] = unitWeight;
			DesignState.PlatePrecast[index] = precast;
			DesignState.PlateYieldStrength[index] = yieldStrength;
			DesignState.PlateSteelModulus[index] = steelModulus;
			DesignState.PlateMinHorizontalRatio[index] = minHorizontal;
			DesignState.PlateMaxHorizontalRatio[index] = maxHorizontal;
			DesignState.PlateMinVerticalRatio[index] = minVertical;
			DesignState.PlateMaxVerticalRatio[index] = maxVertical;
			DesignState.PlateCurtains[index] = curtains;
			DesignState.PlateOneCurtainInThickWalls[index] = oneCurtainInThickWalls;
			DesignState.PlateAllowBelowMinimum[index] = allowBelowMinimum;
			DesignState.PlateCovers[index, 1] = coverHorizontal;
			DesignState.PlateCovers[index, 2] = coverVertical;
			DesignState.PlateCovers[index, 3] = coverHorizontal2;
			DesignState.PlateCovers[index, 4] = coverVertical2;
			return 0;
		}

		public static byte SetNumberOfStiffeners(int count)
		{
			DesignState.StiffenerCount = checked((short)count);
			DesignState.StiffenerSectionType = new short[count + 1];
			DesignState.StiffenerWebHeight = new double[count + 1];
			DesignState.StiffenerWebWidth = new double[count + 1];
			DesignState.StiffenerConcreteStrength = new double[count + 1];
			DesignState.StiffenerPrecast = new byte[count + 1];
			DesignState.StiffenerUnitWeight = new double[count + 1];
			DesignState.StiffenerYieldStrength = new double[count + 1];
			DesignState.StiffenerSteelModulus = new double[count + 1];
			DesignState.StiffenerMinRatio = new double[count + 1];
			DesignState.StiffenerMaxRatio = new double[count + 1];
			DesignState.StiffenerBarArrangement = new short[count + 1];
			DesignState.StiffenerLongitudinalCovers = new float[count + 1, 3];
			DesignState.StiffenerTransverseCovers = new float[count + 1, 3];
			DesignState.StiffenerProjection = new byte[count + 1];
			DesignState.StiffenerFlangeWidths = new double[count + 1, 3];
			DesignState.StiffenerFlangeThicknesses = new double[count + 1, 3];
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
			if (index < 1 || index > DesignState.StiffenerCount)
			{
				return 1;
			}
			DesignState.StiffenerSectionType[index] = sectionType;
			DesignState.StiffenerProjection[index] = projection;
			DesignState.StiffenerWebHeight[index] = webHeight;
			DesignState.StiffenerWebWidth[index] = webWidth;
			DesignState.StiffenerFlangeWidths[index, 1] = leftFlangeWidth;
			DesignState.StiffenerFlangeThicknesses[index, 1] = leftFlangeThickness;
			DesignState.StiffenerFlangeWidths[index, 2] = rightFlangeWidth;
			DesignState.StiffenerFlangeThicknesses[index, 2] = rightFlangeThickness;
			DesignState.StiffenerConcreteStrength[index] = compressiveStrength;
			DesignState.StiffenerPrecast[index] = precast;
			DesignState.StiffenerUnitWeight[index] = unitWeight;
			DesignState.StiffenerYieldStrength[index] = yieldStrength;
			DesignState.StiffenerSteelModulus[index] = steelModulus;
			DesignState.StiffenerMinRatio[index] = minRatio;
			DesignState.StiffenerMaxRatio[index] = maxRatio;
			DesignState.StiffenerBarArrangement[index] = arrangement;
			DesignState.StiffenerLongitudinalCovers[index, 1] = longitudinalLeftRight;
			DesignState.StiffenerLongitudinalCovers[index, 2] = longitudinalTopBottom;
			DesignState.StiffenerTransverseCovers[index, 1] = transverseLeftRight;
			DesignState.StiffenerTransverseCovers[index, 2] = transverseTopBottom;
			return 0;
		}

		public static byte SetNumberOfLoadCombinations(int count)
		{
			DesignState.CombinationCount = checked((short)count);
			DesignState.CombinationLevels = new short[count + 1];
			return 0;
		}

		/// <summary>
		/// The level of one combination: 0 service, 1 ultimate.
		/// </summary>
		public static byte SetCombinationLevel(short combination, byte level)
		{
			if (combination < 1 || combination > DesignState.CombinationCount)
			{
				return 1;
			}
			DesignState.CombinationLevels[combination] = level;
			return 0;
		}

		/// <summary>
		/// Service envelope of one node: minimum then maximum of dx, dy and dz, each with its
		/// combination.
		/// </summary>
		public static byte GetEnvelopedNodeDisplacements(int node, ref float minDx, ref short minDxCombination, ref float maxDx, ref short maxDxCombination, ref float minDy, ref short minDyCombination, ref float maxDy, ref short maxDyCombination, ref float minDz, ref short minDzCombination, ref float maxDz, ref short maxDzCombination)
		{
			if (DesignState.MaxDx == null || node < 1 || node >= DesignState.MaxDx.Length)
			{
				return 1;
			}
			minDx = (float)DesignState.MinDx[node];
			minDxCombination = DesignState.MinDxCombination[node];
			maxDx = (float)DesignState.MaxDx[node];
			maxDxCombination = DesignState.MaxDxCombination[node];
			minDy = (float)DesignState.MinDy[node];
			minDyCombination = DesignState.MinDyCombination[node];
			maxDy = (float)DesignState.MaxDy[node];
			maxDyCombination = DesignState.MaxDyCombination[node];
			minDz = (float)DesignState.MinDz[node];
			minDzCombination = DesignState.MinDzCombination[node];
			maxDz = (float)DesignState.MaxDz[node];
			maxDzCombination = DesignState.MaxDzCombination[node];
			return 0;
		}

		/// <summary>
		/// Design of one plate element: number of curtains, then for the horizontal steel its area
		/// per length, ratio (percent), Pu and Mu per length, combination and status, then the same
		/// for the vertical steel.
		/// </summary>
		public static byte GetPlateDesign(int index, ref byte curtains, ref float areaH, ref float ratioH, ref float axialH, ref float momentH, ref short combinationH, ref byte statusH, ref float areaV, ref float ratioV, ref float axialV, ref float momentV, ref short combinationV, ref byte statusV)
		{
			if (DesignState.PlateSteelAreas == null || index < 1 || index > DesignState.PlateCount)
			{
				return 1;
			}
			curtains = (byte)DesignState.PlateCurtains[index];
			areaH = (float)DesignState.PlateSteelAreas[index, 1];
			ratioH = (float)DesignState.PlateSteelRatios[index, 1];
			axialH = (float)DesignState.PlateAxialH[index];
			momentH = (float)DesignState.PlateMomentH[index];
			combinationH = DesignState.PlateCombinations[index, 1];
			statusH = (byte)DesignState.PlateStatuses[index, 1];
			areaV = (float)DesignState.PlateSteelAreas[index, 2];
			ratioV = (float)DesignState.PlateSteelRatios[index, 2];
			axialV = (float)DesignState.PlateAxialV[index];
			momentV = (float)DesignState.PlateMomentV[index];
			combinationV = DesignState.PlateCombinations[index, 2];
			statusV = (byte)DesignState.PlateStatuses[index, 2];
			areaH /= SectionLength * SectionLength; areaV /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Flexure of one stiffener: steel area, ratio (percent), combination, the two moments,
		/// Pu and the status.
		/// </summary>
		public static byte GetStiffenerFlexure(int index, ref float area, ref float ratio, ref short combination, ref float moment2, ref float moment3, ref float axial, ref byte status)
		{
			if (DesignState.StiffenerFlexureArea == null || index < 1 || index > DesignState.StiffenerCount)
			{
				return 1;
			}
			area = (float)DesignState.StiffenerFlexureArea[index];
			ratio = DesignState.StiffenerFlexureRatio[index];
			combination = DesignState.StiffenerFlexureCombination[index];
			axial = (float)DesignState.StiffenerFlexureAxial[index];
			moment2 = (float)DesignState.StiffenerMoment2[index];
			moment3 = (float)DesignState.StiffenerMoment3[index];
			status = (byte)DesignState.StiffenerFlexureStatus[index];
			area /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Shear of one stiffener in its two directions: for each the steel area per length,
		/// combination, Pu, Vu, the torsion Tu and the largest spacing, then the status.
		/// </summary>
		public static byte GetStiffenerShear(int index, ref float area1, ref short combination1, ref float axial1, ref float shear1, ref float moment1, ref float spacing1, ref float area2, ref short combination2, ref float axial2, ref float shear2, ref float moment2, ref float spacing2, ref byte status)
		{
			if (DesignState.StiffenerShearAreaY == null || index < 1 || index > DesignState.StiffenerCount)
			{
				return 1;
			}
			area1 = (float)DesignState.StiffenerShearAreaY[index];
			combination1 = DesignState.StiffenerShearCombinationY[index];
			axial1 = (float)DesignState.StiffenerShearAxialY[index];
			moment1 = (float)DesignState.StiffenerShearTorsionY[index];
			shear1 = (float)DesignState.StiffenerShearY[index];
			spacing1 = (float)DesignState.StiffenerShearSpacingY[index];
			area2 = (float)DesignState.StiffenerShearAreaZ[index];
			combination2 = DesignState.StiffenerShearCombinationZ[index];
			axial2 = (float)DesignState.StiffenerShearAxialZ[index];
			moment2 = (float)DesignState.StiffenerShearTorsionZ[index];
			shear2 = (float)DesignState.StiffenerShearZ[index];
			spacing2 = (float)DesignState.StiffenerShearSpacingZ[index];
			status = (byte)DesignState.StiffenerShearTorsionStatus[index];
			area1 /= SectionLength * SectionLength; area2 /= SectionLength * SectionLength; spacing1 /= SectionLength; spacing2 /= SectionLength;
			return 0;
		}

		/// <summary>
		/// Torsion of one stiffener: transverse steel per length, longitudinal steel, combination,
		/// Pu, Vu, Tu, the largest spacing, the torsion flag and the status.
		/// </summary>
		public static byte GetStiffenerTorsion(int index, ref float transverse, ref float longitudinal, ref short combination, ref float axial, ref float shear, ref float torsion, ref float spacing, ref byte flag, ref byte status)
		{
			if (DesignState.StiffenerTorsionTransverse == null || index < 1 || index > DesignState.StiffenerCount)
			{
				return 1;
			}
			transverse = (float)DesignState.StiffenerTorsionTransverse[index];
			longitudinal = (float)DesignState.StiffenerTorsionLongitudinal[index];
			combination = DesignState.StiffenerTorsionCombination[index];
			axial = (float)DesignState.StiffenerTorsionAxial[index];
			torsion = (float)DesignState.StiffenerTorsion[index];
			shear = (float)DesignState.StiffenerTorsionShear[index];
			spacing = (float)DesignState.StiffenerTorsionSpacing[index];
			flag = DesignState.StiffenerTorsionFlag[index];
			status = (byte)DesignState.StiffenerShearTorsionStatus[index];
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
			if (DesignState.StiffenerFlexureArea == null || index < 1 || index > DesignState.StiffenerCount)
			{
				return 1;
			}
			flexureArea = (float)DesignState.StiffenerFlexureArea[index];
			torsionArea = (float)DesignState.StiffenerTorsionLongitudinal[index];
			torsionTransverse = (float)DesignState.StiffenerTorsionTransverse[index];
			shearY = (float)DesignState.StiffenerShearAreaY[index];
			shearZ = (float)DesignState.StiffenerShearAreaZ[index];
			spacing = (float)Math.Min(DesignState.StiffenerShearSpacingY[index], DesignState.StiffenerShearSpacingZ[index]);
			flexureStatus = (byte)DesignState.StiffenerFlexureStatus[index];
			shearStatus = (byte)DesignState.StiffenerShearTorsionStatus[index];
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
					DesignState.DesignSucceeded = reader.ReadByte();
					DesignState.NodeCount = reader.ReadInt16();
					DesignState.PlateCount = reader.ReadInt16();
					DesignState.StiffenerCount = reader.ReadInt16();
					DesignState.CombinationCount = reader.ReadInt16();
					DesignState.CombinationLevels = (short[])ReadArray(reader);
					DesignState.PlateCurtains = (short[])ReadArray(reader);
					DesignState.MaxDx = (double[])ReadArray(reader);
					DesignState.MaxDxCombination = (short[])ReadArray(reader);
					DesignState.MinDx = (double[])ReadArray(reader);
					DesignState.MinDxCombination = (short[])ReadArray(reader);
					DesignState.MaxDy = (double[])ReadArray(reader);
					DesignState.MaxDyCombination = (short[])ReadArray(reader);
					DesignState.MinDy = (double[])ReadArray(reader);
					DesignState.MinDyCombination = (short[])ReadArray(reader);
					DesignState.MaxDz = (double[])ReadArray(reader);
					DesignState.MaxDzCombination = (short[])ReadArray(reader);
					DesignState.MinDz = (double[])ReadArray(reader);
					DesignState.MinDzCombination = (short[])ReadArray(reader);
					DesignState.PlateMomentH = (double[])ReadArray(reader);
					DesignState.PlateAxialH = (double[])ReadArray(reader);
					DesignState.PlateMomentV = (double[])ReadArray(reader);
					DesignState.PlateAxialV = (double[])ReadArray(reader);
					DesignState.PlateSteelAreas = (double[,])ReadArray(reader);
					DesignState.PlateSteelRatios = (double[,])ReadArray(reader);
					DesignState.PlateCombinations = (short[,])ReadArray(reader);
					DesignState.PlateStatuses = (short[,])ReadArray(reader);
					DesignState.StiffenerTorsionFlag = (byte[])ReadArray(reader);
					DesignState.StiffenerFlexureArea = (double[])ReadArray(reader);
					DesignState.StiffenerFlexureRatio = (float[])ReadArray(reader);
					DesignState.StiffenerFlexureCombination = (short[])ReadArray(reader);
					DesignState.StiffenerMoment2 = (double[])ReadArray(reader);
					DesignState.StiffenerMoment3 = (double[])ReadArray(reader);
					DesignState.StiffenerFlexureAxial = (double[])ReadArray(reader);
					DesignState.StiffenerFlexureStatus = (short[])ReadArray(reader);
					DesignState.StiffenerShearAreaY = (double[])ReadArray(reader);
					DesignState.StiffenerShearCombinationY = (short[])ReadArray(reader);
					DesignState.StiffenerShearAxialY = (double[])ReadArray(reader);
					DesignState.StiffenerShearTorsionY = (double[])ReadArray(reader);
					DesignState.StiffenerShearY = (double[])ReadArray(reader);
					DesignState.StiffenerShearSpacingY = (double[])ReadArray(reader);
					DesignState.StiffenerShearAreaZ = (double[])ReadArray(reader);
					DesignState.StiffenerShearCombinationZ = (short[])ReadArray(reader);
					DesignState.StiffenerShearAxialZ = (double[])ReadArray(reader);
					DesignState.StiffenerShearTorsionZ = (double[])ReadArray(reader);
					DesignState.StiffenerShearZ = (double[])ReadArray(reader);
					DesignState.StiffenerShearSpacingZ = (double[])ReadArray(reader);
					DesignState.StiffenerTorsionTransverse = (double[])ReadArray(reader);
					DesignState.StiffenerTorsionLongitudinal = (double[])ReadArray(reader);
					DesignState.StiffenerTorsionCombination = (short[])ReadArray(reader);
					DesignState.StiffenerTorsionAxial = (double[])ReadArray(reader);
					DesignState.StiffenerTorsion = (double[])ReadArray(reader);
					DesignState.StiffenerTorsionShear = (double[])ReadArray(reader);
					DesignState.StiffenerTorsionSpacing = (double[])ReadArray(reader);
					DesignState.StiffenerShearTorsionStatus = (short[])ReadArray(reader);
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
					writer.Write(DesignState.DesignSucceeded);
					writer.Write(DesignState.NodeCount);
					writer.Write(DesignState.PlateCount);
					writer.Write(DesignState.StiffenerCount);
					writer.Write(DesignState.CombinationCount);
					foreach (Array values in new Array[]
					{
						DesignState.CombinationLevels, DesignState.PlateCurtains,
						DesignState.MaxDx, DesignState.MaxDxCombination, DesignState.MinDx, DesignState.MinDxCombination,
						DesignState.MaxDy, DesignState.MaxDyCombination, DesignState.MinDy, DesignState.MinDyCombination,
						DesignState.MaxDz, DesignState.MaxDzCombination, DesignState.MinDz, DesignState.MinDzCombination,
						DesignState.PlateMomentH, DesignState.PlateAxialH, DesignState.PlateMomentV, DesignState.PlateAxialV,
						DesignState.PlateSteelAreas, DesignState.PlateSteelRatios, DesignState.PlateCombinations, DesignState.PlateStatuses,
						DesignState.StiffenerTorsionFlag, DesignState.StiffenerFlexureArea, DesignState.StiffenerFlexureRatio, DesignState.StiffenerFlexureCombination,
						DesignState.StiffenerMoment2, DesignState.StiffenerMoment3, DesignState.StiffenerFlexureAxial, DesignState.StiffenerFlexureStatus,
						DesignState.StiffenerShearAreaY, DesignState.StiffenerShearCombinationY, DesignState.StiffenerShearAxialY, DesignState.StiffenerShearTorsionY, DesignState.StiffenerShearY, DesignState.StiffenerShearSpacingY,
						DesignState.StiffenerShearAreaZ, DesignState.StiffenerShearCombinationZ, DesignState.StiffenerShearAxialZ, DesignState.StiffenerShearTorsionZ, DesignState.StiffenerShearZ, DesignState.StiffenerShearSpacingZ,
						DesignState.StiffenerTorsionTransverse, DesignState.StiffenerTorsionLongitudinal, DesignState.StiffenerTorsionCombination, DesignState.StiffenerTorsionAxial, DesignState.StiffenerTorsion, DesignState.StiffenerTorsionShear,
						DesignState.StiffenerTorsionSpacing, DesignState.StiffenerShearTorsionStatus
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
		/// CSA A23.3-94 8.6.2.3: Ec = 5000 sqrt(f'c) (MPa), with the density factor (gamma_c /
		/// 2300)^1.5 of 8.6.2.2, given back as multiplier and exponent of Ec = multiplier
		/// f'c^exponent in the input units.
		/// </summary>
		public static byte GetConcreteModulusParameters(float unitWeight, float compressiveStrength, byte precast, ref float multiplier, ref float exponent)
		{
			unitWeight *= Weight; compressiveStrength *= Stress;
			if (DesignState.StressFactor <= 0f || unitWeight <= 0f)
			{
				return 1;
			}
			double density = unitWeight * DesignState.DensityFactor;
			multiplier = (float)(5000.0 * Math.Pow(density / 2300.0, 1.5) / Math.Sqrt(DesignState.StressFactor));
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
			DesignState.CrackingRatiosEnabled = crackingRatios;
			return 0;
		}

		/// <summary>
		/// One of the three parts of a plate element's minimum and shear steel (1 horizontal, 2
		/// vertical, 3 vertical over the length): area per length, ratio (percent), Vu, phi Vc,
		/// combination and status.
		/// </summary>
		public static byte GetPlateShearSteel(byte part, int index, ref float area, ref float ratio, ref float shear, ref float capacity, ref short combination, ref byte status)
		{
			if (DesignState.PlateShearSteelAreas == null || index < 1 || index > DesignState.PlateCount || part < 1 || part > 3)
			{
				return 1;
			}
			area = (float)DesignState.PlateShearSteelAreas[index, part];
			ratio = (float)DesignState.PlateShearSteelRatios[index, part];
			shear = (float)DesignState.PlateShears[index, part];
			capacity = (float)DesignState.PlateShearCapacities[index, part];
			combination = DesignState.PlateShearCombinations[index, part];
			status = (byte)DesignState.PlateShearStatuses[index, part];
			return 0;
		}

		/// <summary>
		/// The flexural design of one direction (1 horizontal, 2 vertical) of a plate element,
		/// before the minimum is applied: area per length, ratio (percent), combination, status.
		/// </summary>
		public static byte GetPlateFlexureSteel(byte direction, int index, ref float area, ref float ratio, ref short combination, ref byte status)
		{
			if (DesignState.PlateFlexureAreaH == null || index < 1 || index > DesignState.PlateCount || direction < 1 || direction > 2)
			{
				return 1;
			}
			if (direction == 1)
			{
				area = (float)DesignState.PlateFlexureAreaH[index];
				ratio = DesignState.PlateFlexureRatioH[index];
				combination = DesignState.PlateFlexureCombinationH[index];
				status = (byte)DesignState.PlateFlexureStatusH[index];
			}
			else
			{
				area = (float)DesignState.PlateFlexureAreaV[index];
				ratio = DesignState.PlateFlexureRatioV[index];
				combination = DesignState.PlateFlexureCombinationV[index];
				status = (byte)DesignState.PlateFlexureStatusV[index];
			}
			return 0;
		}

		/// <summary>
		/// The cracked-stiffness ratios of one plate element for one combination, as kept by the
		/// design when the cracking option is on.
		/// </summary>
		public static byte GetCrackingRatios(int index, short combination, byte unused, ref float ratio1, ref float ratio2)
		{
			if (DesignState.MatrixG == null || index < 1 || index > DesignState.PlateCount || combination < 1 || combination > DesignState.CombinationCount)
			{
				return 1;
			}
			ratio1 = DesignState.MatrixG[index, combination];
			ratio2 = DesignState.MatrixH[index, combination];
			return 0;
		}

		/// <summary>
		/// Sets the cracked-stiffness ratios of one plate element for one combination.
		/// </summary>
		public static byte SetCrackingRatios(int index, short combination, float ratio1, float ratio2)
		{
			if (DesignState.MatrixG == null || index < 1 || index > DesignState.PlateCount || combination < 1 || combination > DesignState.CombinationCount)
			{
				return 1;
			}
			DesignState.MatrixG[index, combination] = ratio1;
			DesignState.MatrixH[index, combination] = ratio2;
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
