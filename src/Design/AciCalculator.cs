#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Support;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace Design
{
	/// <summary>
	/// The ACI 318-02 design engine behind AciDesign: every facade member forwards here. Inputs
	/// are stored 1-based in DesignState and taken in the units chosen by SetEngineUnits (metric: kN, m,
	/// kN/m2 and kN/m3; otherwise kip, ft, kip/ft2 and kip/ft3); the design itself works in lb,
	/// in and psi. Members return 0 on success and 1 on error.
	/// </summary>
	[StandardModule]
	internal sealed class AciCalculator
	{
		private const string ResultsFileTag = "Design.wall0053";

		/// <summary>
		/// Runs the design over the analysis results of the input's solver, in the progress window
		/// when showForms is set. A failed or cancelled run leaves the design status at 0.
		/// </summary>
		public static byte RunDesign(bool showForms, DesignInput input)
		{
			DesignState.DesignCompleted = 0;
			DesignState.ErrorMessage = "";
			DesignState.RunState = 0;
			DesignState.FormVisible = 0;
			DesignState.Solver = input.Solver;
			if (showForms)
			{
				FormHolder.ResetDesignForm();
				FormHolder.frmDesign.ShowDialog();
			}
			else if (ServiceLoadDesign.RunDesign(input) == 0)
			{
				DesignState.DesignCompleted = 1;
			}
			if (DesignState.DesignCompleted == 0 && !string.IsNullOrEmpty(DesignState.ErrorMessage))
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
			ServiceLoadDesign.ResetData();
			ServiceLoadDesign.ReleaseArrays();
			return 0;
		}

		/// <summary>
		/// Status 1 when the last design run (or the loaded results) completed.
		/// </summary>
		public static byte GetDesignStatus(ref byte state)
		{
			state = DesignState.DesignCompleted;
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
			Tuning.InitializeDefaults();
			metricUnits = metric;
			if (metric == 1)
			{
				DesignState.Mu = 39.37008f; // m to in
				DesignState.Gamma = 0.1450377f; // kN/m2 to psi
				DesignState.ConvergenceLimit = 5.710147f; // kN/m to lb/in
				DesignState.Elasticity = 224.8089f; // kN m/m to lb in/in
				DesignState.Alpha = 224.8089f; // kN to lb
				DesignState.Beta = 8850.746f; // kN m to lb in
				DesignState.Omega = 6.365880f; // kN/m3 to lb/ft3
				DesignState.Delta = 0.0254f; // in2/in to m2/m
				DesignState.Kappa = 0.0254f;
				DesignState.Lambda = 0.00064516f; // in2 to m2
			}
			else
			{
				DesignState.Mu = 12f;
				DesignState.Gamma = 6.944444f;
				DesignState.ConvergenceLimit = 83.33334f;
				DesignState.Elasticity = 1000f;
				DesignState.Alpha = 1000f;
				DesignState.Beta = 12000f;
				DesignState.Omega = 1000f;
				DesignState.Delta = 0.08333334f; // in2/in to ft2/ft
				DesignState.Kappa = 0.08333334f;
				DesignState.Lambda = 0.006944444f; // in2 to ft2
			}
			DesignState.Nu = 1f;
			return 0;
		}

		public static byte SetNumberOfNodes(int count)
		{
			DesignState.ColumnCount = checked((short)count);
			return 0;
		}

		public static byte SetNumberOfPlates(int count)
		{
			DesignState.GridColumns = checked((short)count);
			DesignState.CellWidths = new float[count + 1];
			DesignState.CellAreas = new double[count + 1];
			DesignState.CellFlags = new byte[count + 1];
			DesignState.CellX = new double[count + 1];
			DesignState.CellY = new double[count + 1];
			DesignState.CellZ = new double[count + 1];
			DesignState.CellDx = new double[count + 1];
			DesignState.CellDy = new double[count + 1];
			DesignState.CellDz = new double[count + 1];
			DesignState.Indices = new short[count + 1];
			DesignState.CellMatrix = new float[count + 1, 5];
			DesignState.IndexFlags = new byte[count + 1];
			DesignState.IndexKinds = new byte[count + 1];
			DesignState.Offsets = new double[count + 1];
			DesignState.Lengths = new double[count + 1];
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
			if (index < 1 || index > DesignState.GridColumns)
			{
				return 1;
			}
			DesignState.CellWidths[index] = thickness;
			DesignState.CellAreas[index] = compressiveStrength;
			DesignState.Offsets[index] = concreteModulus;
			DesignState.Lengths[index] = unitWeight;
			DesignState.CellFlags[index] = precast;
			DesignState.CellX[index] = yieldStrength;
			DesignState.CellY[index] = steelModulus;
			DesignState.CellZ[index] = minHorizontal;
			DesignState.CellDx[index] = maxHorizontal;
			DesignState.CellDy[index] = minVertical;
			DesignState.CellDz[index] = maxVertical;
			DesignState.Indices[index] = curtains;
			DesignState.IndexFlags[index] = oneCurtainInThickWalls;
			DesignState.IndexKinds[index] = allowBelowMinimum;
			DesignState.CellMatrix[index, 1] = coverHorizontal;
			DesignState.CellMatrix[index, 2] = coverVertical;
			DesignState.CellMatrix[index, 3] = coverHorizontal2;
			DesignState.CellMatrix[index, 4] = coverVertical2;
			return 0;
		}

		public static byte SetNumberOfStiffeners(int count)
		{
			DesignState.GridRows = checked((short)count);
			DesignState.Links = new short[count + 1];
			DesignState.Gains = new double[count + 1];
			DesignState.Losses = new double[count + 1];
			DesignState.Outputs = new double[count + 1];
			DesignState.States = new byte[count + 1];
			DesignState.Forces = new double[count + 1];
			DesignState.Moments = new double[count + 1];
			DesignState.Shears = new double[count + 1];
			DesignState.Deflections = new double[count + 1];
			DesignState.Rotations = new double[count + 1];
			DesignState.Groups = new short[count + 1];
			DesignState.LoadTable = new float[count + 1, 3];
			DesignState.ResponseTable = new float[count + 1, 3];
			DesignState.GroupFlags = new byte[count + 1];
			DesignState.StiffnessMatrix = new double[count + 1, 3];
			DesignState.MassMatrix = new double[count + 1, 3];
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
			if (index < 1 || index > DesignState.GridRows)
			{
				return 1;
			}
			DesignState.Links[index] = sectionType;
			DesignState.GroupFlags[index] = projection;
			DesignState.Gains[index] = webHeight;
			DesignState.Losses[index] = webWidth;
			DesignState.StiffnessMatrix[index, 1] = leftFlangeWidth;
			DesignState.MassMatrix[index, 1] = leftFlangeThickness;
			DesignState.StiffnessMatrix[index, 2] = rightFlangeWidth;
			DesignState.MassMatrix[index, 2] = rightFlangeThickness;
			DesignState.Outputs[index] = compressiveStrength;
			DesignState.States[index] = precast;
			DesignState.Forces[index] = unitWeight;
			DesignState.Moments[index] = yieldStrength;
			DesignState.Shears[index] = steelModulus;
			DesignState.Deflections[index] = minRatio;
			DesignState.Rotations[index] = maxRatio;
			DesignState.Groups[index] = arrangement;
			DesignState.LoadTable[index, 1] = longitudinalLeftRight;
			DesignState.LoadTable[index, 2] = longitudinalTopBottom;
			DesignState.ResponseTable[index, 1] = transverseLeftRight;
			DesignState.ResponseTable[index, 2] = transverseTopBottom;
			return 0;
		}

		public static byte SetNumberOfLoadCombinations(int count)
		{
			DesignState.RowCount = checked((short)count);
			DesignState.CellTypes = new short[count + 1];
			return 0;
		}

		/// <summary>
		/// The level of one combination: 0 service, 1 ultimate.
		/// </summary>
		public static byte SetCombinationLevel(short combination, byte level)
		{
			if (combination < 1 || combination > DesignState.RowCount)
			{
				return 1;
			}
			DesignState.CellTypes[combination] = level;
			return 0;
		}

		/// <summary>
		/// Service envelope of one node: minimum then maximum of dx, dy and dz, each with its
		/// combination.
		/// </summary>
		public static byte GetEnvelopedNodeDisplacements(int node, ref float minDx, ref short minDxCombination, ref float maxDx, ref short maxDxCombination, ref float minDy, ref short minDyCombination, ref float maxDy, ref short maxDyCombination, ref float minDz, ref short minDzCombination, ref float maxDz, ref short maxDzCombination)
		{
			if (DesignState.BucketValues == null || node < 1 || node >= DesignState.BucketValues.Length)
			{
				return 1;
			}
			minDx = (float)DesignState.PhaseValues[node];
			minDxCombination = DesignState.Phases[node];
			maxDx = (float)DesignState.BucketValues[node];
			maxDxCombination = DesignState.Buckets[node];
			minDy = (float)DesignState.LevelValues[node];
			minDyCombination = DesignState.Levels[node];
			maxDy = (float)DesignState.OrderValues[node];
			maxDyCombination = DesignState.Orders[node];
			minDz = (float)DesignState.Rates[node];
			minDzCombination = DesignState.RateIndices[node];
			maxDz = (float)DesignState.StepValues[node];
			maxDzCombination = DesignState.Steps[node];
			return 0;
		}

		/// <summary>
		/// Design of one plate element: number of curtains, then for the horizontal steel its area
		/// per length, ratio (percent), Pu and Mu per length, combination and status, then the same
		/// for the vertical steel.
		/// </summary>
		public static byte GetPlateDesign(int index, ref byte curtains, ref float areaH, ref float ratioH, ref float axialH, ref float momentH, ref short combinationH, ref byte statusH, ref float areaV, ref float ratioV, ref float axialV, ref float momentV, ref short combinationV, ref byte statusV)
		{
			if (DesignState.Strains == null || index < 1 || index > DesignState.GridColumns)
			{
				return 1;
			}
			curtains = (byte)DesignState.Indices[index];
			areaH = (float)DesignState.Strains[index, 1];
			ratioH = (float)DesignState.Energies[index, 1];
			axialH = (float)DesignState.Variances[index];
			momentH = (float)DesignState.Means[index];
			combinationH = DesignState.MassIndices[index, 1];
			statusH = (byte)DesignState.Thicknesses[index, 1];
			areaV = (float)DesignState.Strains[index, 2];
			ratioV = (float)DesignState.Energies[index, 2];
			axialV = (float)DesignState.Areas[index];
			momentV = (float)DesignState.Depths[index];
			combinationV = DesignState.MassIndices[index, 2];
			statusV = (byte)DesignState.Thicknesses[index, 2];
			areaH /= SectionLength * SectionLength; areaV /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Flexure of one stiffener: steel area, ratio (percent), combination, the two moments,
		/// Pu and the status.
		/// </summary>
		public static byte GetStiffenerFlexure(int index, ref float area, ref float ratio, ref short combination, ref float moment2, ref float moment3, ref float axial, ref byte status)
		{
			if (DesignState.Totals == null || index < 1 || index > DesignState.GridRows)
			{
				return 1;
			}
			area = (float)DesignState.Totals[index];
			ratio = DesignState.WeightFactors[index];
			combination = DesignState.Cycles[index];
			axial = (float)DesignState.Signals[index];
			moment2 = (float)DesignState.Amplitudes[index];
			moment3 = (float)DesignState.Noise[index];
			status = (byte)DesignState.Paths[index];
			area /= SectionLength * SectionLength;
			return 0;
		}

		/// <summary>
		/// Shear of one stiffener in its two directions: for each the steel area per length,
		/// combination, Pu, Vu, the torsion Tu and the largest spacing, then the status.
		/// </summary>
		public static byte GetStiffenerShear(int index, ref float area1, ref short combination1, ref float axial1, ref float shear1, ref float moment1, ref float spacing1, ref float area2, ref short combination2, ref float axial2, ref float shear2, ref float moment2, ref float spacing2, ref byte status)
		{
			if (DesignState.PathLengths == null || index < 1 || index > DesignState.GridRows)
			{
				return 1;
			}
			area1 = (float)DesignState.PathLengths[index];
			combination1 = DesignState.Nodes[index];
			axial1 = (float)DesignState.Edges[index];
			moment1 = (float)DesignState.EdgeLengths[index];
			shear1 = (float)DesignState.EdgeAngles[index];
			spacing1 = (float)DesignState.Normals[index];
			area2 = (float)DesignState.Tangents[index];
			combination2 = DesignState.NormalIndices[index];
			axial2 = (float)DesignState.Curvatures[index];
			moment2 = (float)DesignState.Splines[index];
			shear2 = (float)DesignState.Segments[index];
			spacing2 = (float)DesignState.SegmentLengths[index];
			status = (byte)DesignState.Pixels[index];
			area1 /= SectionLength * SectionLength; area2 /= SectionLength * SectionLength; spacing1 /= SectionLength; spacing2 /= SectionLength;
			return 0;
		}

		/// <summary>
		/// Torsion of one stiffener: transverse steel per length, longitudinal steel, combination,
		/// Pu, Vu, Tu, the largest spacing, the torsion flag and the status.
		/// </summary>
		public static byte GetStiffenerTorsion(int index, ref float transverse, ref float longitudinal, ref short combination, ref float axial, ref float shear, ref float torsion, ref float spacing, ref byte flag, ref byte status)
		{
			if (DesignState.Beams == null || index < 1 || index > DesignState.GridRows)
			{
				return 1;
			}
			transverse = (float)DesignState.Beams[index];
			longitudinal = (float)DesignState.BeamLengths[index];
			combination = DesignState.BeamIndices[index];
			axial = (float)DesignState.Slabs[index];
			torsion = (float)DesignState.Plates[index];
			shear = (float)DesignState.PlateAreas[index];
			spacing = (float)DesignState.Intensities[index];
			flag = DesignState.Marks[index];
			status = (byte)DesignState.Pixels[index];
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
			if (DesignState.Totals == null || index < 1 || index > DesignState.GridRows)
			{
				return 1;
			}
			flexureArea = (float)DesignState.Totals[index];
			torsionArea = (float)DesignState.BeamLengths[index];
			torsionTransverse = (float)DesignState.Beams[index];
			shearY = (float)DesignState.PathLengths[index];
			shearZ = (float)DesignState.Tangents[index];
			spacing = (float)Math.Min(DesignState.Normals[index], DesignState.SegmentLengths[index]);
			flexureStatus = (byte)DesignState.Paths[index];
			shearStatus = (byte)DesignState.Pixels[index];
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
					DesignState.DesignCompleted = reader.ReadByte();
					DesignState.ColumnCount = reader.ReadInt16();
					DesignState.GridColumns = reader.ReadInt16();
					DesignState.GridRows = reader.ReadInt16();
					DesignState.RowCount = reader.ReadInt16();
					DesignState.CellTypes = (short[])ReadArray(reader);
					DesignState.Indices = (short[])ReadArray(reader);
					DesignState.BucketValues = (double[])ReadArray(reader);
					DesignState.Buckets = (short[])ReadArray(reader);
					DesignState.PhaseValues = (double[])ReadArray(reader);
					DesignState.Phases = (short[])ReadArray(reader);
					DesignState.OrderValues = (double[])ReadArray(reader);
					DesignState.Orders = (short[])ReadArray(reader);
					DesignState.LevelValues = (double[])ReadArray(reader);
					DesignState.Levels = (short[])ReadArray(reader);
					DesignState.StepValues = (double[])ReadArray(reader);
					DesignState.Steps = (short[])ReadArray(reader);
					DesignState.Rates = (double[])ReadArray(reader);
					DesignState.RateIndices = (short[])ReadArray(reader);
					DesignState.Means = (double[])ReadArray(reader);
					DesignState.Variances = (double[])ReadArray(reader);
					DesignState.Depths = (double[])ReadArray(reader);
					DesignState.Areas = (double[])ReadArray(reader);
					DesignState.Strains = (double[,])ReadArray(reader);
					DesignState.Energies = (double[,])ReadArray(reader);
					DesignState.MassIndices = (short[,])ReadArray(reader);
					DesignState.Thicknesses = (short[,])ReadArray(reader);
					DesignState.Marks = (byte[])ReadArray(reader);
					DesignState.Totals = (double[])ReadArray(reader);
					DesignState.WeightFactors = (float[])ReadArray(reader);
					DesignState.Cycles = (short[])ReadArray(reader);
					DesignState.Amplitudes = (double[])ReadArray(reader);
					DesignState.Noise = (double[])ReadArray(reader);
					DesignState.Signals = (double[])ReadArray(reader);
					DesignState.Paths = (short[])ReadArray(reader);
					DesignState.PathLengths = (double[])ReadArray(reader);
					DesignState.Nodes = (short[])ReadArray(reader);
					DesignState.Edges = (double[])ReadArray(reader);
					DesignState.EdgeLengths = (double[])ReadArray(reader);
					DesignState.EdgeAngles = (double[])ReadArray(reader);
					DesignState.Normals = (double[])ReadArray(reader);
					DesignState.Tangents = (double[])ReadArray(reader);
					DesignState.NormalIndices = (short[])ReadArray(reader);
					DesignState.Curvatures = (double[])ReadArray(reader);
					DesignState.Splines = (double[])ReadArray(reader);
					DesignState.Segments = (double[])ReadArray(reader);
					DesignState.SegmentLengths = (double[])ReadArray(reader);
					DesignState.Beams = (double[])ReadArray(reader);
					DesignState.BeamLengths = (double[])ReadArray(reader);
					DesignState.BeamIndices = (short[])ReadArray(reader);
					DesignState.Slabs = (double[])ReadArray(reader);
					DesignState.Plates = (double[])ReadArray(reader);
					DesignState.PlateAreas = (double[])ReadArray(reader);
					DesignState.Intensities = (double[])ReadArray(reader);
					DesignState.Pixels = (short[])ReadArray(reader);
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
					writer.Write(DesignState.DesignCompleted);
					writer.Write(DesignState.ColumnCount);
					writer.Write(DesignState.GridColumns);
					writer.Write(DesignState.GridRows);
					writer.Write(DesignState.RowCount);
					foreach (Array values in new Array[]
					{
						DesignState.CellTypes, DesignState.Indices,
						DesignState.BucketValues, DesignState.Buckets, DesignState.PhaseValues, DesignState.Phases,
						DesignState.OrderValues, DesignState.Orders, DesignState.LevelValues, DesignState.Levels,
						DesignState.StepValues, DesignState.Steps, DesignState.Rates, DesignState.RateIndices,
						DesignState.Means, DesignState.Variances, DesignState.Depths, DesignState.Areas,
						DesignState.Strains, DesignState.Energies, DesignState.MassIndices, DesignState.Thicknesses,
						DesignState.Marks, DesignState.Totals, DesignState.WeightFactors, DesignState.Cycles,
						DesignState.Amplitudes, DesignState.Noise, DesignState.Signals, DesignState.Paths,
						DesignState.PathLengths, DesignState.Nodes, DesignState.Edges, DesignState.EdgeLengths, DesignState.EdgeAngles, DesignState.Normals,
						DesignState.Tangents, DesignState.NormalIndices, DesignState.Curvatures, DesignState.Splines, DesignState.Segments, DesignState.SegmentLengths,
						DesignState.Beams, DesignState.BeamLengths, DesignState.BeamIndices, DesignState.Slabs, DesignState.Plates, DesignState.PlateAreas,
						DesignState.Intensities, DesignState.Pixels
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
		/// ACI 318-02 8.5.1: Ec = wc^1.5 33 sqrt(f'c) (lb/ft3, psi), given back as multiplier
		/// and exponent of Ec = multiplier f'c^exponent in the input units.
		/// </summary>
		public static byte GetConcreteModulusParameters(float unitWeight, float compressiveStrength, byte precast, ref float multiplier, ref float exponent)
		{
			unitWeight *= Weight; compressiveStrength *= Stress;
			if (DesignState.Gamma <= 0f || unitWeight <= 0f)
			{
				return 1;
			}
			double wc = unitWeight * DesignState.Omega;
			multiplier = (float)(33.0 * Math.Pow(wc, 1.5) / Math.Sqrt(DesignState.Gamma));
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
			DesignState.PhaseTwo = crackingRatios;
			return 0;
		}

		/// <summary>
		/// One of the three parts of a plate element's minimum and shear steel (1 horizontal, 2
		/// vertical, 3 vertical over the length): area per length, ratio (percent), Vu, phi Vc,
		/// combination and status.
		/// </summary>
		public static byte GetPlateShearSteel(byte part, int index, ref float area, ref float ratio, ref float shear, ref float capacity, ref short combination, ref byte status)
		{
			if (DesignState.Flexibilities == null || index < 1 || index > DesignState.GridColumns || part < 1 || part > 3)
			{
				return 1;
			}
			area = (float)DesignState.Flexibilities[index, part];
			ratio = (float)DesignState.Compliances[index, part];
			shear = (float)DesignState.Tensions[index, part];
			capacity = (float)DesignState.Stresses[index, part];
			combination = DesignState.ComplianceIndices[index, part];
			status = (byte)DesignState.Masses[index, part];
			return 0;
		}

		/// <summary>
		/// The flexural design of one direction (1 horizontal, 2 vertical) of a plate element,
		/// before the minimum is applied: area per length, ratio (percent), combination, status.
		/// </summary>
		public static byte GetPlateFlexureSteel(byte direction, int index, ref float area, ref float ratio, ref short combination, ref byte status)
		{
			if (DesignState.Weights == null || index < 1 || index > DesignState.GridColumns || direction < 1 || direction > 2)
			{
				return 1;
			}
			if (direction == 1)
			{
				area = (float)DesignState.Weights[index];
				ratio = DesignState.Factors[index];
				combination = DesignState.Sequences[index];
				status = (byte)DesignState.Counts[index];
			}
			else
			{
				area = (float)DesignState.Widths[index];
				ratio = DesignState.Heights[index];
				combination = DesignState.DepthIndices[index];
				status = (byte)DesignState.AreaIndices[index];
			}
			return 0;
		}

		/// <summary>
		/// The cracked-stiffness ratios of one plate element for one combination, as kept by the
		/// design when the cracking option is on.
		/// </summary>
		public static byte GetCrackingRatios(int index, short combination, byte unused, ref float ratio1, ref float ratio2)
		{
			if (DesignState.Gammas == null || index < 1 || index > DesignState.GridColumns || combination < 1 || combination > DesignState.RowCount)
			{
				return 1;
			}
			ratio1 = DesignState.Gammas[index, combination];
			ratio2 = DesignState.Deltas[index, combination];
			return 0;
		}

		/// <summary>
		/// Sets the cracked-stiffness ratios of one plate element for one combination.
		/// </summary>
		public static byte SetCrackingRatios(int index, short combination, float ratio1, float ratio2)
		{
			if (DesignState.Gammas == null || index < 1 || index > DesignState.GridColumns || combination < 1 || combination > DesignState.RowCount)
			{
				return 1;
			}
			DesignState.Gammas[index, combination] = ratio1;
			DesignState.Deltas[index, combination] = ratio2;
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
