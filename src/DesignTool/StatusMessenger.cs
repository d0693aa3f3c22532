#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Support;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace DesignTool
{
	/// <summary>
	/// The ACI 318-05 design engine behind AciDesign: every facade member forwards here. Inputs
	/// are stored 1-based in DesignState and taken in the units chosen by SetEngineUnits (metric: kN, m,
	/// kN/m2 and kN/m3; otherwise kip, ft, kip/ft2 and kip/ft3); the design itself works in lb,
	/// in and psi. Members return 0 on success and 1 on error.
	/// </summary>
	sealed partial class StatusMessenger
	{
		private const string ResultsFileTag = "DesignTool.wall0053";

		/// <summary>
		/// Runs the design over the analysis results of the input's solver, in the progress window
		/// when showForms is set. A failed or cancelled run leaves the design status at 0.
		/// </summary>
		public static byte RunDesign(bool showForms, DesignInput input)
		{
			DesignState.DesignResult = 0;
			DesignState.ErrorMessage = "";
			DesignState.RunState = 0;
			DesignState.FormExists = 0;
			DesignState.Calculator = input.Solver;
			if (showForms)
			{
				FormHolder.ResetDesignForm();
				FormHolder.frmDesign.ShowDialog();
			}
			else if (LoadTableBuilder.RunDesign(input) == 0)
			{
				DesignState.DesignResult = 1;
			}
			if (DesignState.DesignResult == 0 && !string.IsNullOrEmpty(DesignState.ErrorMessage))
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
			LoadTableBuilder.ResetState();
			LoadTableBuilder.ClearTables();
			return 0;
		}

		/// <summary>
		/// Status 1 when the last design run (or the loaded results) completed.
		/// </summary>
		public static byte GetDesignStatus(ref byte state)
		{
			state = DesignState.DesignResult;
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
			DesignParameters.InitializeParameters();
			metricUnits = metric;
			if (metric == 1)
			{
				DesignState.OffsetL = 39.37008f; // m to in
				DesignState.OffsetH = 0.1450377f; // kN/m2 to psi
				DesignState.OffsetD = 5.710147f; // kN/m to lb/in
				DesignState.OffsetE = 224.8089f; // kN m/m to lb in/in
				DesignState.OffsetF = 224.8089f; // kN to lb
				DesignState.OffsetG = 8850.746f; // kN m to lb in
				DesignState.OffsetN = 6.365880f; // kN/m3 to lb/ft3
				DesignState.OffsetI = 0.0254f; // in2/in to m2/m
				DesignState.OffsetJ = 0.0254f;
				DesignState.OffsetK = 0.00064516f; // in2 to m2
			}
			else
			{
				DesignState.OffsetL = 12f;
				DesignState.OffsetH = 6.944444f;
				DesignState.OffsetD = 83.33334f;
				DesignState.OffsetE = 1000f;
				DesignState.OffsetF = 1000f;
				DesignState.OffsetG = 12000f;
				DesignState.OffsetN = 1000f;
				DesignState.OffsetI = 0.08333334f; // in2/in to ft2/ft
				DesignState.OffsetJ = 0.08333334f;
				DesignState.OffsetK = 0.006944444f; // in2 to ft2
			}
			DesignState.OffsetM = 1f;
			return 0;
		}

		public static byte SetNumberOfNodes(int count)
		{
			DesignState.LoadCount = checked((short)count);
			return 0;
		}

		public static byte SetNumberOfPlates(int count)
		{
			DesignState.CombinationIndex = checked((short)count);
			DesignState.ServiceOffsets = new float[count + 1];
			DesignState.ServiceValues = new double[count + 1];
			DesignState.ServiceFlags = new byte[count + 1];
			DesignState.ServiceLimitsA = new double[count + 1];
			DesignState.ServiceLimitsB = new double[count + 1];
			DesignState.ServiceLimitsC = new double[count + 1];
			DesignState.ServiceLimitsD = new double[count + 1];
			DesignState.ServiceLimitsE = new double[count + 1];
			DesignState.ServiceLimitsF = new double[count + 1];
			DesignState.ServiceIndices = new short[count + 1];
			DesignState.ServiceMatrix = new float[count + 1, 5];
			DesignState.GridFlags = new byte[count + 1];
			DesignState.GridMarkers = new byte[count + 1];
			DesignState.GridValuesA = new double[count + 1];
			DesignState.GridValuesB = new double[count + 1];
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
			if (index < 1 || index > DesignState.CombinationIndex)
			{
				return 1;
			}
			DesignState.ServiceOffsets[index] = thickness;
			DesignState.ServiceValues[index] = compressiveStrength;
			DesignState.GridValuesA[index] = concreteModulus;
			DesignState.GridValuesB[index] = unitWeight;
			DesignState.ServiceFlags[index] = precast;
			DesignState.ServiceLimitsA[index] = yieldStrength;
			DesignState.ServiceLimitsB[index] = steelModulus;
			DesignState.ServiceLimitsC[index] = minHorizontal;
			DesignState.ServiceLimitsD[index] = maxHorizontal;
			DesignState.ServiceLimitsE[index] = minVertical;
			DesignState.ServiceLimitsF[index] = maxVertical;
			DesignState.ServiceIndices[index] = curtains;
			DesignState.GridFlags[index] = oneCurtainInThickWalls;
			DesignState.GridMarkers[index] = allowBelowMinimum;
			DesignState.ServiceMatrix[index, 1] = coverHorizontal;
			DesignState.ServiceMatrix[index, 2] = coverVertical;
			DesignState.ServiceMatrix[index, 3] = coverHorizontal2;
			DesignState.ServiceMatrix[index, 4] = coverVertical2;
			return 0;
		}

		public static byte SetNumberOfStiffeners(int count)
		{
			DesignState.PointCount = checked((short)count);
			DesignState.GridIndices = new short[count + 1];
			DesignState.GridLoadsA = new double[count + 1];
			DesignState.GridLoadsB = new double[count + 1];
			DesignState.GridLoadsC = new double[count + 1];
			DesignState.GridLoadFlags = new byte[count + 1];
			DesignState.GridLoadsD = new double[count + 1];
			DesignState.GridLoadsE = new double[count + 1];
			DesignState.GridLoadsF = new double[count + 1];
			DesignState.GridLoadsG = new double[count + 1];
			DesignState.GridLoadsH = new double[count + 1];
			DesignState.GridLoadIndices = new short[count + 1];
			DesignState.GridDeltasA = new float[count + 1, 3];
			DesignState.GridDeltasB = new float[count + 1, 3];
			DesignState.GridFlagsB = new byte[count + 1];
			DesignState.GridMatrixA = new double[count + 1, 3];
			DesignState.GridMatrixB = new double[count + 1, 3];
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
			if (index < 1 || index > DesignState.PointCount)
			{
				return 1;
			}
			DesignState.GridIndices[index] = sectionType;
			DesignState.GridFlagsB[index] = projection;
			DesignState.GridLoadsA[index] = webHeight;
			DesignState.GridLoadsB[index] = webWidth;
			DesignState.GridMatrixA[index, 1] = leftFlangeWidth;
			DesignState.GridMatrixB[index, 1] = leftFlangeThickness;
			DesignState.GridMatrixA[index, 2] = rightFlangeWidth;
			DesignState.GridMatrixB[index, 2] = rightFlangeThickness;
			DesignState.GridLoadsC[index] = compressiveStrength;
			DesignState.GridLoadFlags[index] = precast;
			DesignState.GridLoadsD[index] = unitWeight;
			DesignState.GridLoadsE[index] = yieldStrength;
			DesignState.GridLoadsF[index] = steelModulus;
			DesignState.GridLoadsG[index] = minRatio;
			DesignState.GridLoadsH[index] = maxRatio;
			DesignState.GridLoadIndices[index] = arrangement;
			DesignState.GridDeltasA[index, 1] = longitudinalLeftRight;
			DesignState.GridDeltasA[index, 2] = longitudinalTopBottom;
			DesignState.GridDeltasB[index, 1] = transverseLeftRight;
			DesignState.GridDeltasB[index, 2] = transverseTopBottom;
			return 0;
		}

		public static byte SetNumberOfLoadCombinations(int count)
		{
			DesignState.CombinationCount = checked((short)count);
			DesignState.CombinationTypes = new short[count + 1];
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
			DesignState.CombinationTypes[combination] = level;
			return 0;
		}

		/// <summary>
		/// Service envelope of one node: minimum then maximum of dx, dy and dz, each with its
		/// combination.
		/// </summary>
		public static byte GetEnvelopedNodeDisplacements(int node, ref float minDx, ref short minDxCombination, ref float maxDx, ref short maxDxCombination, ref float minDy, ref short minDyCombination, ref float maxDy, ref short maxDyCombination, ref float minDz, ref short minDzCombination, ref float maxDz, ref short maxDzCombination)
		{
			if (DesignState.MaxAxial == null || node < 1 || node >= DesignState.MaxAxial.Length)
			{
				return 1;
			}
			minDx = (float)DesignState.MinAxial[node];
			minDxCombination = DesignState.MinAxialIndex[node];
			maxDx = (float)DesignState.MaxAxial[node];
			maxDxCombination = DesignState.MaxAxialIndex[node];
			minDy = (float)DesignState.MinLateral[node];
			minDyCombination = DesignState.MinLateralIndex[node];
			maxDy = (float)DesignState.MaxLateral[node];
			maxDyCombination = DesignState.MaxLateralIndex[node];
			minDz = (float)DesignState.MinVertical[node];
			minDzCombination = DesignState.MinVerticalIndex[node];
			maxDz = (float)DesignState.MaxVertical[node];
			maxDzCombination = DesignState.MaxVerticalIndex[node];
			return 0;
		}

		/// <summary>
		/// Design of one plate element: number of curtains, then for the horizontal steel its area
		/// per length, ratio (percent), Pu and Mu per length, combination and status, then the same
		/// for the vertical steel.
		/// </summary>
		public static byte GetPlateDesign(int index, ref byte curtains, ref float areaH, ref float ratioH, ref float axialH, ref float momentH, ref short combinationH, ref byte statusH, ref float areaV, ref float ratioV, ref float axialV, ref float momentV, ref short combinationV, ref byte statusV)
		{
			if (DesignState.MatrixE == null || index < 1 || index > DesignState.CombinationIndex)
			{
				return 1;
			}
			curtains = (byte)DesignState.ServiceIndices[index];
			areaH = (float)DesignState.MatrixE[index, 1];
			ratioH = (float)DesignState.MatrixF[index, 1];
			axialH = (float)DesignState.ResultsD[index];
			momentH = (float)DesignState.ResultsC[index];
			combinationH = DesignState.IndexMatrixC[index, 1];
			statusH = (byte)DesignState.IndexMatrixD[index, 1];
			areaV = (float)DesignState.MatrixE[index, 2];
			ratioV = (float)DesignState.MatrixF[index, 2];
			axialV = (float)DesignState.ResultsH[index];
			momentV = (float)DesignState.ResultsG[index];
			combinationV = DesignState.IndexMatrixC[index, 2];
			statusV = (byte)DesignState.IndexMatrixD[index, 2];
			areaH /= SectionLength * SectionLength; areaV /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Flexure of one stiffener: steel area, ratio (percent), combination, the two moments,
		/// Pu and the status.
		/// </summary>
		public static byte GetStiffenerFlexure(int index, ref float area, ref float ratio, ref short combination, ref float moment2, ref float moment3, ref float axial, ref byte status)
		{
			if (DesignState.TimesA == null || index < 1 || index > DesignState.PointCount)
			{
				return 1;
			}
			area = (float)DesignState.TimesA[index];
			ratio = DesignState.TimesB[index];
			combination = DesignState.TimesIndexA[index];
			axial = (float)DesignState.TimesE[index];
			moment2 = (float)DesignState.TimesC[index];
			moment3 = (float)DesignState.TimesD[index];
			status = (byte)DesignState.TimesIndexB[index];
			area /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Shear of one stiffener in its two directions: for each the steel area per length,
		/// combination, Pu, Vu, the torsion Tu and the largest spacing, then the status.
		/// </summary>
		public static byte GetStiffenerShear(int index, ref float area1, ref short combination1, ref float axial1, ref float shear1, ref float moment1, ref float spacing1, ref float area2, ref short combination2, ref float axial2, ref float shear2, ref float moment2, ref float spacing2, ref byte status)
		{
			if (DesignState.TimesF == null || index < 1 || index > DesignState.PointCount)
			{
				return 1;
			}
			area1 = (float)DesignState.TimesF[index];
			combination1 = DesignState.TimesIndexC[index];
			axial1 = (float)DesignState.TimesG[index];
			moment1 = (float)DesignState.TimesH[index];
			shear1 = (float)DesignState.TimesI[index];
			spacing1 = (float)DesignState.TimesJ[index];
			area2 = (float)DesignState.TimesK[index];
			combination2 = DesignState.TimesIndexD[index];
			axial2 = (float)DesignState.TimesL[index];
			moment2 = (float)DesignState.TimesM[index];
			shear2 = (float)DesignState.TimesN[index];
			spacing2 = (float)DesignState.TimesO[index];
			status = (byte)DesignState.TimesIndexG[index];
			area1 /= SectionLength * SectionLength; area2 /= SectionLength * SectionLength; spacing1 /= SectionLength; spacing2 /= SectionLength;
			return 0;
		}

		/// <summary>
		/// Torsion of one stiffener: transverse steel per length, longitudinal steel, combination,
		/// Pu, Vu, Tu, the largest spacing, the torsion flag and the status.
		/// </summary>
		public static byte GetStiffenerTorsion(int index, ref float transverse, ref float longitudinal, ref short combination, ref float axial, ref float shear, ref float torsion, ref float spacing, ref byte flag, ref byte status)
		{
			if (DesignState.TimesP == null || index < 1 || index > DesignState.PointCount)
			{
				return 1;
			}
			transverse = (float)DesignState.TimesP[index];
			longitudinal = (float)DesignState.TimesQ[index];
			combination = DesignState.TimesIndexE[index];
			axial = (float)DesignState.TimesR[index];
			torsion = (float)DesignState.TimesS[index];
			shear = (float)DesignState.TimesT[index];
			spacing = (float)DesignState.TimesU[index];
			flag = DesignState.FlagsC[index];
			status = (byte)DesignState.TimesIndexG[index];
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
			if (DesignState.TimesA == null || index < 1 || index > DesignState.PointCount)
			{
				return 1;
			}
			flexureArea = (float)DesignState.TimesA[index];
			torsionArea = (float)DesignState.TimesQ[index];
			torsionTransverse = (float)DesignState.TimesP[index];
			shearY = (float)DesignState.TimesF[index];
			shearZ = (float)DesignState.TimesK[index];
			spacing = (float)Math.Min(DesignState.TimesJ[index], DesignState.TimesO[index]);
			flexureStatus = (byte)DesignState.TimesIndexB[index];
			shearStatus = (byte)DesignState.TimesIndexG[index];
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
					DesignState.DesignResult = reader.ReadByte();
					DesignState.LoadCount = reader.ReadInt16();
					DesignState.CombinationIndex = reader.ReadInt16();
					DesignState.PointCount = reader.ReadInt16();
					DesignState.CombinationCount = reader.ReadInt16();
					DesignState.CombinationTypes = (short[])ReadArray(reader);
					DesignState.ServiceIndices = (short[])ReadArray(reader);
					DesignState.MaxAxial = (double[])ReadArray(reader);
					DesignState.MaxAxialIndex = (short[])ReadArray(reader);
					DesignState.MinAxial = (double[])ReadArray(reader);
					DesignState.MinAxialIndex = (short[])ReadArray(reader);
					DesignState.MaxLateral = (double[])ReadArray(reader);
					DesignState.MaxLateralIndex = (short[])ReadArray(reader);
					DesignState.MinLateral = (double[])ReadArray(reader);
					DesignState.MinLateralIndex = (short[])ReadArray(reader);
					DesignState.MaxVertical = (double[])ReadArray(reader);
					DesignState.MaxVerticalIndex = (short[])ReadArray(reader);
					DesignState.MinVertical = (double[])ReadArray(reader);
					DesignState.MinVerticalIndex = (short[])ReadArray(reader);
					DesignState.ResultsC = (double[])ReadArray(reader);
					DesignState.ResultsD = (double[])ReadArray(reader);
					DesignState.ResultsG = (double[])ReadArray(reader);
					DesignState.ResultsH = (double[])ReadArray(reader);
					DesignState.MatrixE = (double[,])ReadArray(reader);
					DesignState.MatrixF = (double[,])ReadArray(reader);
					DesignState.IndexMatrixC = (short[,])ReadArray(reader);
					DesignState.IndexMatrixD = (short[,])ReadArray(reader);
					DesignState.FlagsC = (byte[])ReadArray(reader);
					DesignState.TimesA = (double[])ReadArray(reader);
					DesignState.TimesB = (float[])ReadArray(reader);
					DesignState.TimesIndexA = (short[])ReadArray(reader);
					DesignState.TimesC = (double[])ReadArray(reader);
					DesignState.TimesD = (double[])ReadArray(reader);
					DesignState.TimesE = (double[])ReadArray(reader);
					DesignState.TimesIndexB = (short[])ReadArray(reader);
					DesignState.TimesF = (double[])ReadArray(reader);
					DesignState.TimesIndexC = (short[])ReadArray(reader);
					DesignState.TimesG = (double[])ReadArray(reader);
					DesignState.TimesH = (double[])ReadArray(reader);
					DesignState.TimesI = (double[])ReadArray(reader);
					DesignState.TimesJ = (double[])ReadArray(reader);
					DesignState.TimesK = (double[])ReadArray(reader);
					DesignState.TimesIndexD = (short[])ReadArray(reader);
					DesignState.TimesL = (double[])ReadArray(reader);
					DesignState.TimesM = (double[])ReadArray(reader);
					DesignState.TimesN = (double[])ReadArray(reader);
					DesignState.TimesO = (double[])ReadArray(reader);
					DesignState.TimesP = (double[])ReadArray(reader);
					DesignState.TimesQ = (double[])ReadArray(reader);
					DesignState.TimesIndexE = (short[])ReadArray(reader);
					DesignState.TimesR = (double[])ReadArray(reader);
					DesignState.TimesS = (double[])ReadArray(reader);
					DesignState.TimesT = (double[])ReadArray(reader);
					DesignState.TimesU = (double[])ReadArray(reader);
					DesignState.TimesIndexG = (short[])ReadArray(reader);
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
					writer.Write(DesignState.DesignResult);
					writer.Write(DesignState.LoadCount);
					writer.Write(DesignState.CombinationIndex);
					writer.Write(DesignState.PointCount);
					writer.Write(DesignState.CombinationCount);
					foreach (Array values in new Array[]
					{
						DesignState.CombinationTypes, DesignState.ServiceIndices,
						DesignState.MaxAxial, DesignState.MaxAxialIndex, DesignState.MinAxial, DesignState.MinAxialIndex,
						DesignState.MaxLateral, DesignState.MaxLateralIndex, DesignState.MinLateral, DesignState.MinLateralIndex,
						DesignState.MaxVertical, DesignState.MaxVerticalIndex, DesignState.MinVertical, DesignState.MinVerticalIndex,
						DesignState.ResultsC, DesignState.ResultsD, DesignState.ResultsG, DesignState.ResultsH,
						DesignState.MatrixE, DesignState.MatrixF, DesignState.IndexMatrixC, DesignState.IndexMatrixD,
						DesignState.FlagsC, DesignState.TimesA, DesignState.TimesB, DesignState.TimesIndexA,
						DesignState.TimesC, DesignState.TimesD, DesignState.TimesE, DesignState.TimesIndexB,
						DesignState.TimesF, DesignState.TimesIndexC, DesignState.TimesG, DesignState.TimesH, DesignState.TimesI, DesignState.TimesJ,
						DesignState.TimesK, DesignState.TimesIndexD, DesignState.TimesL, DesignState.TimesM, DesignState.TimesN, DesignState.TimesO,
						DesignState.TimesP, DesignState.TimesQ, DesignState.TimesIndexE, DesignState.TimesR, DesignState.TimesS, DesignState.TimesT,
						DesignState.TimesU, DesignState.TimesIndexG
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
		/// ACI 318-05 8.5.1: Ec = wc^1.5 33 sqrt(f'c) (lb/ft3, psi), given back as multiplier
		/// and exponent of Ec = multiplier f'c^exponent in the input units.
		/// </summary>
		public static byte GetConcreteModulusParameters(float unitWeight, float compressiveStrength, byte precast, ref float multiplier, ref float exponent)
		{
			unitWeight *= Weight; compressiveStrength *= Stress;
			if (DesignState.OffsetH <= 0f || unitWeight <= 0f)
			{
				return 1;
			}
			double wc = unitWeight * DesignState.OffsetN;
			multiplier = (float)(33.0 * Math.Pow(wc, 1.5) / Math.Sqrt(DesignState.OffsetH));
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
			DesignState.HasExtendedData = crackingRatios;
			return 0;
		}

		/// <summary>
		/// One of the three parts of a plate element's minimum and shear steel (1 horizontal, 2
		/// vertical, 3 vertical over the length): area per length, ratio (percent), Vu, phi Vc,
		/// combination and status.
		/// </summary>
		public static byte GetPlateShearSteel(byte part, int index, ref float area, ref float ratio, ref float shear, ref float capacity, ref short combination, ref byte status)
		{
			if (DesignState.MatrixA == null || index < 1 || index > DesignState.CombinationIndex || part < 1 || part > 3)
			{
				return 1;
			}
			area = (float)DesignState.MatrixA[index, part];
			ratio = (float)DesignState.MatrixB[index, part];
			shear = (float)DesignState.MatrixC[index, part];
			capacity = (float)DesignState.MatrixD[index, part];
			combination = DesignState.IndexMatrixA[index, part];
			status = (byte)DesignState.IndexMatrixB[index, part];
			return 0;
		}

		/// <summary>
		/// The flexural design of one direction (1 horizontal, 2 vertical) of a plate element,
		/// before the minimum is applied: area per length, ratio (percent), combination, status.
		/// </summary>
		public static byte GetPlateFlexureSteel(byte direction, int index, ref float area, ref float ratio, ref short combination, ref byte status)
		{
			if (DesignState.ResultsA == null || index < 1 || index > DesignState.CombinationIndex || direction < 1 || direction > 2)
			{
				return 1;
			}
			if (direction == 1)
			{
				area = (float)DesignState.ResultsA[index];
				ratio = DesignState.ResultsB[index];
				combination = DesignState.ResultsIndexA[index];
				status = (byte)DesignState.ResultsIndexB[index];
			}
			else
			{
				area = (float)DesignState.ResultsE[index];
				ratio = DesignState.ResultsF[index];
				combination = DesignState.ResultsIndexC[index];
				status = (byte)DesignState.ResultsIndexD[index];
			}
			return 0;
		}

		/// <summary>
		/// The cracked-stiffness ratios of one plate element for one combination, as kept by the
		/// design when the cracking option is on.
		/// </summary>
		public static byte GetCrackingRatios(int index, short combination, byte unused, ref float ratio1, ref float ratio2)
		{
			if (DesignState.FloatMatrixC == null || index < 1 || index > DesignState.CombinationIndex || combination < 1 || combination > DesignState.CombinationCount)
			{
				return 1;
			}
			ratio1 = DesignState.FloatMatrixC[index, combination];
			ratio2 = DesignState.FloatMatrixD[index, combination];
			return 0;
		}

		/// <summary>
		/// Sets the cracked-stiffness ratios of one plate element for one combination.
		/// </summary>
		public static byte SetCrackingRatios(int index, short combination, float ratio1, float ratio2)
		{
			if (DesignState.FloatMatrixC == null || index < 1 || index > DesignState.CombinationIndex || combination < 1 || combination > DesignState.CombinationCount)
			{
				return 1;
			}
			DesignState.FloatMatrixC[index, combination] = ratio1;
			DesignState.FloatMatrixD[index, combination] = ratio2;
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
