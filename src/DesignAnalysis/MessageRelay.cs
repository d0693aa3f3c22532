#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Support;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace DesignAnalysis
{
	/// <summary>
	/// The ACI 318-14 design engine behind AciDesign: every facade member forwards here. Inputs
	/// come in the program's reference units chosen by SetEngineUnits (metric: mm, MPa, kg/m3; otherwise in,
	/// ksi, pcf) and are stored 1-based in DesignState2 in kN, m, kN/m2 and kN/m3 (or kip, ft,
	/// kip/ft2 and kip/ft3); the solver forces are kN and m (or kip and ft); the design itself works
	/// in lb, in and psi. Steel areas and spacings go out in mm2, mm2/m and mm (or in2, in2/ft and
	/// in). Members return 0 on success and 1 on error.
	/// </summary>
	[StandardModule]
	internal sealed class MessageRelay
	{
		private const string ResultsFileTag = "DesignAnalysis.wall0053";

		// Reference-unit factors: section length (mm or in to m or ft), stress (MPa or ksi to kPa
		// or ksf), unit weight (kg/m3 or pcf to kN/m3 or kcf).
		private static byte metricUnits = 1;
		private static float SectionLength => metricUnits == 1 ? 0.001f : 1f / 12f;
		private static float Stress => metricUnits == 1 ? 1000f : 144f;
		private static float Weight => metricUnits == 1 ? 0.00980665f : 0.001f;

		/// <summary>
		/// Passes the text on to LegacyEngineState.ThrowLegacyError.
		/// </summary>
		private static void RaiseError(string a)
		{
			LegacyEngineState.ThrowLegacyError(a);
		}

		/// <summary>
		/// Runs the design over the analysis results of the input's solver, in the progress window
		/// when showForms is set. A failed or cancelled run leaves the design status at 0.
		/// </summary>
		public static byte RunDesign(bool showForms, DesignInput input)
		{
			DesignState2.designCompleted = 0;
			DesignState2.errorMessage = "";
			DesignState2.runCommand = 0;
			DesignState2.formVisible = 0;
			DesignState2.solver = input.Solver;
			if (showForms)
			{
				FormHolder.ResetForm();
				FormHolder.frmDesign.ShowDialog();
			}
			else if (DesignEngine.Execute(input) == 0)
			{
				DesignState2.designCompleted = 1;
			}
			if (DesignState2.designCompleted == 0 && !string.IsNullOrEmpty(DesignState2.errorMessage))
			{
				input.Post(DesignState2.errorMessage);
			}
			return 0;
		}

		/// <summary>
		/// Clears the model and results of the previous run.
		/// </summary>
		public static byte ClearModel()
		{
			DesignEngine.ResetState();
			DesignEngine.ReleaseArrays();
			return 0;
		}

		/// <summary>
		/// Status 1 when the last design run (or the loaded results) completed.
		/// </summary>
		public static byte GetDesignStatus(ref byte state)
		{
			state = DesignState2.designCompleted;
			return 0;
		}

		/// <summary>
		/// Sets the unit factors from the input units to lb, in and psi and the code constants.
		/// </summary>
		public static byte SetEngineUnits(byte metric)
		{
			DesignFactors.InitializeConstants();
			metricUnits = metric;
			if (metric == 1)
			{
				DesignState2.valueA = 39.37008f; // m to in
				DesignState2.valueW = 0.1450377f; // kN/m2 to psi
				DesignState2.valueS = 5.710147f; // kN/m to lb/in
				DesignState2.valueT = 224.8089f; // kN m/m to lb in/in
				DesignState2.valueU = 224.8089f; // kN to lb
				DesignState2.valueV = 8850.746f; // kN m to lb in
				DesignState2.valueC = 6.365880f; // kN/m3 to lb/ft3
				DesignState2.valueX = 0.0254f; // in2/in to m2/m
				DesignState2.valueY = 0.0254f;
				DesignState2.valueZ = 0.00064516f; // in2 to m2
			}
			else
			{
				DesignState2.valueA = 12f;
				DesignState2.valueW = 6.944444f;
				DesignState2.valueS = 83.33334f;
				DesignState2.valueT = 1000f;
				DesignState2.valueU = 1000f;
				DesignState2.valueV = 12000f;
				DesignState2.valueC = 1000f;
				DesignState2.valueX = 0.08333334f; // in2/in to ft2/ft
				DesignState2.valueY = 0.08333334f;
				DesignState2.valueZ = 0.006944444f; // in2 to ft2
			}
			DesignState2.valueB = 1f;
			return 0;
		}

		public static byte SetNumberOfNodes(int count)
		{
			DesignState2.serviceCount = checked((short)count);
			return 0;
		}

		public static byte SetNumberOfPlates(int count)
		{
			DesignState2.countR = checked((short)count);
			DesignState2.singlesU = new float[count + 1];
			DesignState2.valuesV = new double[count + 1];
			DesignState2.bytesW = new byte[count + 1];
			DesignState2.valuesNX = new double[count + 1];
			DesignState2.valuesNY = new double[count + 1];
			DesignState2.valuesNZ = new double[count + 1];
			DesignState2.resultsA = new double[count + 1];
			DesignState2.resultsB = new double[count + 1];
			DesignState2.resultsC = new double[count + 1];
			DesignState2.indexesD = new short[count + 1];
			DesignState2.gridE = new float[count + 1, 5];
			DesignState2.flagsF = new byte[count + 1];
			DesignState2.flagsG = new byte[count + 1];
			DesignState2.valuesH = new double[count + 1];
			DesignState2.valuesI = new double[count + 1];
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
			if (index < 1 || index > DesignState2.countR)
			{
				return 1;
			}
			DesignState2.singlesU[index] = thickness * SectionLength;
			DesignState2.valuesV[index] = compressiveStrength * Stress;
			DesignState2.valuesH[index] = concreteModulus * Stress;
			DesignState2.valuesI[index] = unitWeight * Weight;
			DesignState2.bytesW[index] = precast;
			DesignState2.valuesNX[index] = yieldStrength * Stress;
			DesignState2.valuesNY[index] = steelModulus * Stress;
			DesignState2.valuesNZ[index] = minHorizontal;
			DesignState2.resultsA[index] = maxHorizontal;
			DesignState2.resultsB[index] = minVertical;
			DesignState2.resultsC[index] = maxVertical;
			DesignState2.indexesD[index] = curtains;
			DesignState2.flagsF[index] = oneCurtainInThickWalls;
			DesignState2.flagsG[index] = allowBelowMinimum;
			DesignState2.gridE[index, 1] = coverHorizontal * SectionLength;
			DesignState2.gridE[index, 2] = coverVertical * SectionLength;
			DesignState2.gridE[index, 3] = coverHorizontal2 * SectionLength;
			DesignState2.gridE[index, 4] = coverVertical2 * SectionLength;
			return 0;
		}

		public static byte SetNumberOfStiffeners(int count)
		{
			DesignState2.countS = checked((short)count);
			DesignState2.indexesJ = new short[count + 1];
			DesignState2.valuesK = new double[count + 1];
			DesignState2.valuesL = new double[count + 1];
			DesignState2.valuesM = new double[count + 1];
			DesignState2.flagsN = new byte[count + 1];
			DesignState2.valuesO = new double[count + 1];
			DesignState2.valuesP = new double[count + 1];
			DesignState2.valuesQ = new double[count + 1];
			DesignState2.valuesR = new double[count + 1];
			DesignState2.valuesS = new double[count + 1];
			DesignState2.indexesT = new short[count + 1];
			DesignState2.gridU = new float[count + 1, 3];
			DesignState2.gridV = new float[count + 1, 3];
			DesignState2.flagsW = new byte[count + 1];
			DesignState2.matrixX = new double[count + 1, 3];
			DesignState2.matrixY = new double[count + 1, 3];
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
			if (index < 1 || index > DesignState2.countS)
			{
				return 1;
			}
			DesignState2.indexesJ[index] = sectionType;
			DesignState2.flagsW[index] = projection;
			DesignState2.valuesK[index] = webHeight * SectionLength;
			DesignState2.valuesL[index] = webWidth * SectionLength;
			DesignState2.matrixX[index, 1] = leftFlangeWidth * SectionLength;
			DesignState2.matrixY[index, 1] = leftFlangeThickness * SectionLength;
			DesignState2.matrixX[index, 2] = rightFlangeWidth * SectionLength;
			DesignState2.matrixY[index, 2] = rightFlangeThickness * SectionLength;
			DesignState2.valuesM[index] = compressiveStrength * Stress;
			DesignState2.flagsN[index] = precast;
			DesignState2.valuesO[index] = unitWeight * Weight;
			DesignState2.valuesP[index] = yieldStrength * Stress;
			DesignState2.valuesQ[index] = steelModulus * Stress;
			DesignState2.valuesR[index] = minRatio;
			DesignState2.valuesS[index] = maxRatio;
			DesignState2.indexesT[index] = arrangement;
			DesignState2.gridU[index, 1] = longitudinalLeftRight * SectionLength;
			DesignState2.gridU[index, 2] = longitudinalTopBottom * SectionLength;
			DesignState2.gridV[index, 1] = transverseLeftRight * SectionLength;
			DesignState2.gridV[index, 2] = transverseTopBottom * SectionLength;
			return 0;
		}

		public static byte SetNumberOfLoadCombinations(int count)
		{
			DesignState2.combinationCount = checked((short)count);
			DesignState2.combinationTypes = new short[count + 1];
			return 0;
		}

		/// <summary>
		/// The level of one combination: 0 service, 1 ultimate.
		/// </summary>
		public static byte SetCombinationLevel(short combination, byte level)
		{
			if (combination < 1 || combination > DesignState2.combinationCount)
			{
				return 1;
			}
			DesignState2.combinationTypes[combination] = level;
			return 0;
		}

		/// <summary>
		/// Service envelope of one node: minimum then maximum of dx, dy and dz, each with its
		/// combination.
		/// </summary>
		public static byte GetEnvelopedNodeDisplacements(int node, ref float minDx, ref short minDxCombination, ref float maxDx, ref short maxDxCombination, ref float minDy, ref short minDyCombination, ref float maxDy, ref short maxDyCombination, ref float minDz, ref short minDzCombination, ref float maxDz, ref short maxDzCombination)
		{
			if (DesignState2.maxValueByService == null || node < 1 || node >= DesignState2.maxValueByService.Length)
			{
				return 1;
			}
			minDx = (float)DesignState2.minValueByService[node];
			minDxCombination = DesignState2.minIndexByService[node];
			maxDx = (float)DesignState2.maxValueByService[node];
			maxDxCombination = DesignState2.maxIndexByService[node];
			minDy = (float)DesignState2.minLevelValue[node];
			minDyCombination = DesignState2.minLevelIndex[node];
			maxDy = (float)DesignState2.maxLevelValue[node];
			maxDyCombination = DesignState2.maxLevelIndex[node];
			minDz = (float)DesignState2.minFlowValue[node];
			minDzCombination = DesignState2.minFlowIndex[node];
			maxDz = (float)DesignState2.maxFlowValue[node];
			maxDzCombination = DesignState2.maxFlowIndex[node];
			return 0;
		}

		/// <summary>
		/// Design of one plate element: number of curtains, then for the horizontal steel its area
		/// per length, ratio (percent), Pu and Mu per length, combination and status, then the same
		/// for the vertical steel.
		/// </summary>
		public static byte GetPlateDesign(int index, ref byte curtains, ref float areaH, ref float ratioH, ref float axialH, ref float momentH, ref short combinationH, ref byte statusH, ref float areaV, ref float ratioV, ref float axialV, ref float momentV, ref short combinationV, ref byte statusV)
		{
			if (DesignState2.gridQE == null || index < 1 || index > DesignState2.countR)
			{
				return 1;
			}
			curtains = (byte)DesignState2.indexesD[index];
			areaH = (float)DesignState2.gridQE[index, 1] / (SectionLength * SectionLength);
			ratioH = (float)DesignState2.gridQF[index, 1];
			axialH = (float)DesignState2.scratchDoublesQ[index];
			momentH = (float)DesignState2.scratchDoublesP[index];
			combinationH = DesignState2.gridQG[index, 1];
			statusH = (byte)DesignState2.gridQH[index, 1];
			areaV = (float)DesignState2.gridQE[index, 2] / (SectionLength * SectionLength);
			ratioV = (float)DesignState2.gridQF[index, 2];
			axialV = (float)DesignState2.scratchDoublesW[index];
			momentV = (float)DesignState2.scratchDoublesV[index];
			combinationV = DesignState2.gridQG[index, 2];
			statusV = (byte)DesignState2.gridQH[index, 2];
			return 0;
		}

		/// <summary>
		/// Flexure of one stiffener: steel area, ratio (percent), combination, the two moments,
		/// Pu and the status.
		/// </summary>
		public static byte GetStiffenerFlexure(int index, ref float area, ref float ratio, ref short combination, ref float moment2, ref float moment3, ref float axial, ref byte status)
		{
			if (DesignState2.valuesN == null || index < 1 || index > DesignState2.countS)
			{
				return 1;
			}
			area = (float)DesignState2.valuesN[index] / (SectionLength * SectionLength);
			ratio = DesignState2.singlesO[index];
			combination = DesignState2.indexesP[index];
			axial = (float)DesignState2.valuesS2[index];
			moment2 = (float)DesignState2.valuesQ2[index];
			moment3 = (float)DesignState2.valuesR2[index];
			status = (byte)DesignState2.indexesT2[index];
			return 0;
		}

		/// <summary>
		/// Shear of one stiffener in its two directions: for each the steel area per length,
		/// combination, Pu, Vu, the torsion Tu and the largest spacing, then the status.
		/// </summary>
		public static byte GetStiffenerShear(int index, ref float area1, ref short combination1, ref float axial1, ref float shear1, ref float moment1, ref float spacing1, ref float area2, ref short combination2, ref float axial2, ref float shear2, ref float moment2, ref float spacing2, ref byte status)
		{
			if (DesignState2.valuesU == null || index < 1 || index > DesignState2.countS)
			{
				return 1;
			}
			area1 = (float)DesignState2.valuesU[index] / (SectionLength * SectionLength);
			combination1 = DesignState2.indexesV[index];
			axial1 = (float)DesignState2.valuesW[index];
			moment1 = (float)DesignState2.valuesX[index];
			shear1 = (float)DesignState2.valuesY[index];
			spacing1 = (float)DesignState2.valuesZ[index] / SectionLength;
			area2 = (float)DesignState2.valuesRA[index] / (SectionLength * SectionLength);
			combination2 = DesignState2.indexesRB[index];
			axial2 = (float)DesignState2.valuesRC[index];
			moment2 = (float)DesignState2.valuesRD[index];
			shear2 = (float)DesignState2.valuesRE[index];
			spacing2 = (float)DesignState2.valuesRF[index] / SectionLength;
			status = (byte)DesignState2.indexesRO[index];
			return 0;
		}

		/// <summary>
		/// Torsion of one stiffener: transverse steel per length, longitudinal steel, combination,
		/// Pu, Vu, Tu, the largest spacing, the torsion flag and the status.
		/// </summary>
		public static byte GetStiffenerTorsion(int index, ref float transverse, ref float longitudinal, ref short combination, ref float axial, ref float shear, ref float torsion, ref float spacing, ref byte flag, ref byte status)
		{
			if (DesignState2.valuesRG == null || index < 1 || index > DesignState2.countS)
			{
				return 1;
			}
			transverse = (float)DesignState2.valuesRG[index] / (SectionLength * SectionLength);
			longitudinal = (float)DesignState2.valuesH2[index] / (SectionLength * SectionLength);
			combination = DesignState2.indexesRI[index];
			axial = (float)DesignState2.valuesJ[index];
			torsion = (float)DesignState2.valuesRK[index];
			shear = (float)DesignState2.valuesRL[index];
			spacing = (float)DesignState2.valuesRN[index] / SectionLength;
			flag = DesignState2.flagsM[index];
			status = (byte)DesignState2.indexesRO[index];
			return 0;
		}

		/// <summary>
		/// Totals of one stiffener: longitudinal steel for flexure and for torsion, the
		/// transverse steel per length for shear in y and in z and for torsion, the largest
		/// spacing both shear directions allow, then the flexure and the shear/torsion status.
		/// </summary>
		public static byte GetStiffenerTotals(int index, ref float flexureArea, ref float torsionArea, ref float shearY, ref float shearZ, ref float torsionTransverse, ref float spacing, ref byte flexureStatus, ref byte shearStatus)
		{
			if (DesignState2.valuesN == null || index < 1 || index > DesignState2.countS)
			{
				return 1;
			}
			flexureArea = (float)DesignState2.valuesN[index] / (SectionLength * SectionLength);
			torsionArea = (float)DesignState2.valuesH2[index] / (SectionLength * SectionLength);
			torsionTransverse = (float)DesignState2.valuesRG[index] / (SectionLength * SectionLength);
			shearY = (float)DesignState2.valuesU[index] / (SectionLength * SectionLength);
			shearZ = (float)DesignState2.valuesRA[index] / (SectionLength * SectionLength);
			spacing = (float)Math.Min(DesignState2.valuesZ[index], DesignState2.valuesRF[index]) / SectionLength;
			flexureStatus = (byte)DesignState2.indexesT2[index];
			shearStatus = (byte)DesignState2.indexesRO[index];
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
					DesignState2.designCompleted = reader.ReadByte();
					DesignState2.serviceCount = reader.ReadInt16();
					DesignState2.countR = reader.ReadInt16();
					DesignState2.countS = reader.ReadInt16();
					DesignState2.combinationCount = reader.ReadInt16();
					DesignState2.combinationTypes = (short[])ReadArray(reader);
					DesignState2.indexesD = (short[])ReadArray(reader);
					DesignState2.maxValueByService = (double[])ReadArray(reader);
					DesignState2.maxIndexByService = (short[])ReadArray(reader);
					DesignState2.minValueByService = (double[])ReadArray(reader);
					DesignState2.minIndexByService = (short[])ReadArray(reader);
					DesignState2.maxLevelValue = (double[])ReadArray(reader);
					DesignState2.maxLevelIndex = (short[])ReadArray(reader);
					DesignState2.minLevelValue = (double[])ReadArray(reader);
					DesignState2.minLevelIndex = (short[])ReadArray(reader);
					DesignState2.maxFlowValue = (double[])ReadArray(reader);
					DesignState2.maxFlowIndex = (short[])ReadArray(reader);
					DesignState2.minFlowValue = (double[])ReadArray(reader);
					DesignState2.minFlowIndex = (short[])ReadArray(reader);
					DesignState2.scratchDoublesP = (double[])ReadArray(reader);
					DesignState2.scratchDoublesQ = (double[])ReadArray(reader);
					DesignState2.scratchDoublesV = (double[])ReadArray(reader);
					DesignState2.scratchDoublesW = (double[])ReadArray(reader);
					DesignState2.gridQE = (double[,])ReadArray(reader);
					DesignState2.gridQF = (double[,])ReadArray(reader);
					DesignState2.gridQG = (short[,])ReadArray(reader);
					DesignState2.gridQH = (short[,])ReadArray(reader);
					DesignState2.flagsM = (byte[])ReadArray(reader);
					DesignState2.valuesN = (double[])ReadArray(reader);
					DesignState2.singlesO = (float[])ReadArray(reader);
					DesignState2.indexesP = (short[])ReadArray(reader);
					DesignState2.valuesQ2 = (double[])ReadArray(reader);
					DesignState2.valuesR2 = (double[])ReadArray(reader);
					DesignState2.valuesS2 = (double[])ReadArray(reader);
					DesignState2.indexesT2 = (short[])ReadArray(reader);
					DesignState2.valuesU = (double[])ReadArray(reader);
					DesignState2.indexesV = (short[])ReadArray(reader);
					DesignState2.valuesW = (double[])ReadArray(reader);
					DesignState2.valuesX = (double[])ReadArray(reader);
					DesignState2.valuesY = (double[])ReadArray(reader);
					DesignState2.valuesZ = (double[])ReadArray(reader);
					DesignState2.valuesRA = (double[])ReadArray(reader);
					DesignState2.indexesRB = (short[])ReadArray(reader);
					DesignState2.valuesRC = (double[])ReadArray(reader);
					DesignState2.valuesRD = (double[])ReadArray(reader);
					DesignState2.valuesRE = (double[])ReadArray(reader);
					DesignState2.valuesRF = (double[])ReadArray(reader);
					DesignState2.valuesRG = (double[])ReadArray(reader);
					DesignState2.valuesH2 = (double[])ReadArray(reader);
					DesignState2.indexesRI = (short[])ReadArray(reader);
					DesignState2.valuesJ = (double[])ReadArray(reader);
					DesignState2.valuesRK = (double[])ReadArray(reader);
					DesignState2.valuesRL = (double[])ReadArray(reader);
					DesignState2.valuesRN = (double[])ReadArray(reader);
					DesignState2.indexesRO = (short[])ReadArray(reader);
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
					writer.Write(DesignState2.designCompleted);
					writer.Write(DesignState2.serviceCount);
					writer.Write(DesignState2.countR);
					writer.Write(DesignState2.countS);
					writer.Write(DesignState2.combinationCount);
					foreach (Array values in new Array[]
					{
						DesignState2.combinationTypes, DesignState2.indexesD,
						DesignState2.maxValueByService, DesignState2.maxIndexByService, DesignState2.minValueByService, DesignState2.minIndexByService,
						DesignState2.maxLevelValue, DesignState2.maxLevelIndex, DesignState2.minLevelValue, DesignState2.minLevelIndex,
						DesignState2.maxFlowValue, DesignState2.maxFlowIndex, DesignState2.minFlowValue, DesignState2.minFlowIndex,
						DesignState2.scratchDoublesP, DesignState2.scratchDoublesQ, DesignState2.scratchDoublesV, DesignState2.scratchDoublesW,
						DesignState2.gridQE, DesignState2.gridQF, DesignState2.gridQG, DesignState2.gridQH,
						DesignState2.flagsM, DesignState2.valuesN, DesignState2.singlesO, DesignState2.indexesP,
						DesignState2.valuesQ2, DesignState2.valuesR2, DesignState2.valuesS2, DesignState2.indexesT2,
						DesignState2.valuesU, DesignState2.indexesV, DesignState2.valuesW, DesignState2.valuesX, DesignState2.valuesY, DesignState2.valuesZ,
						DesignState2.valuesRA, DesignState2.indexesRB, DesignState2.valuesRC, DesignState2.valuesRD, DesignState2.valuesRE, DesignState2.valuesRF,
						DesignState2.valuesRG, DesignState2.valuesH2, DesignState2.indexesRI, DesignState2.valuesJ, DesignState2.valuesRK, DesignState2.valuesRL,
						DesignState2.valuesRN, DesignState2.indexesRO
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
		/// ACI 318-14 19.2.2.1: Ec = wc^1.5 33 sqrt(f'c) (lb/ft3, psi), given back as multiplier
		/// and exponent of Ec = multiplier f'c^exponent in the input units.
		/// </summary>
		public static byte GetConcreteModulusParameters(float unitWeight, float compressiveStrength, byte precast, ref float multiplier, ref float exponent)
		{
			if (DesignState2.valueW <= 0f || unitWeight <= 0f)
			{
				return 1;
			}
			double wc = unitWeight * Weight * DesignState2.valueC;
			multiplier = (float)(33.0 * Math.Pow(wc, 1.5) / Math.Sqrt(Stress * DesignState2.valueW));
			exponent = 0.5f;
			return 0;
		}

		/// <summary>
		/// The wall shear design option is not read by this code; the second flag turns on the
		/// cracked-stiffness ratios of the plates.
		/// </summary>
		public static byte SetModelOptions(byte shearDesign, byte crackingRatios)
		{
			DesignState2.extraGridsFlag = crackingRatios;
			return 0;
		}

		/// <summary>
		/// One of the three parts of a plate element's minimum and shear steel (1 horizontal, 2
		/// vertical, 3 vertical over the length): area per length, ratio (percent), Vu, phi Vc,
		/// combination and status.
		/// </summary>
		public static byte GetPlateShearSteel(byte part, int index, ref float area, ref float ratio, ref float shear, ref float capacity, ref short combination, ref byte status)
		{
			if (DesignState2.gridY == null || index < 1 || index > DesignState2.countR || part < 1 || part > 3)
			{
				return 1;
			}
			area = (float)DesignState2.gridY[index, part];
			ratio = (float)DesignState2.gridZ[index, part];
			shear = (float)DesignState2.gridQB[index, part];
			capacity = (float)DesignState2.gridQC[index, part];
			combination = DesignState2.gridQA[index, part];
			status = (byte)DesignState2.gridQD[index, part];
			return 0;
		}

		/// <summary>
		/// The flexural design of one direction (1 horizontal, 2 vertical) of a plate element,
		/// before the minimum is applied: area per length, ratio (percent), combination, status.
		/// </summary>
		public static byte GetPlateFlexureSteel(byte direction, int index, ref float area, ref float ratio, ref short combination, ref byte status)
		{
			if (DesignState2.scratchDoublesM == null || index < 1 || index > DesignState2.countR || direction < 1 || direction > 2)
			{
				return 1;
			}
			if (direction == 1)
			{
				area = (float)DesignState2.scratchDoublesM[index];
				ratio = DesignState2.scratchSinglesN[index];
				combination = DesignState2.scratchIndexesO[index];
				status = (byte)DesignState2.scratchIndexesR[index];
			}
			else
			{
				area = (float)DesignState2.scratchDoublesS[index];
				ratio = DesignState2.scratchSinglesT[index];
				combination = DesignState2.scratchIndexesU[index];
				status = (byte)DesignState2.scratchIndexesX[index];
			}
			return 0;
		}

		/// <summary>
		/// The cracked-stiffness ratios of one plate element for one combination, as kept by the
		/// design when the cracking option is on.
		/// </summary>
		public static byte GetCrackingRatios(int index, short combination, byte unused, ref float ratio1, ref float ratio2)
		{
			if (DesignState2.gridQK == null || index < 1 || index > DesignState2.countR || combination < 1 || combination > DesignState2.combinationCount)
			{
				return 1;
			}
			ratio1 = DesignState2.gridQK[index, combination];
			ratio2 = DesignState2.gridQL[index, combination];
			return 0;
		}

		/// <summary>
		/// Sets the cracked-stiffness ratios of one plate element for one combination.
		/// </summary>
		public static byte SetCrackingRatios(int index, short combination, float ratio1, float ratio2)
		{
			if (DesignState2.gridQK == null || index < 1 || index > DesignState2.countR || combination < 1 || combination > DesignState2.combinationCount)
			{
				return 1;
			}
			DesignState2.gridQK[index, combination] = ratio1;
			DesignState2.gridQL[index, combination] = ratio2;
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
