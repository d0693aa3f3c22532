/*
 * Wraps a single TransferFile built for the wall-model file type with object storage, and turns
 * each typed Add call into a positional row for the matching TableCode table. The argument order
 * of each Add method is the column order that TransferFileReader's matching Read method unpacks by
 * index, so the two must change together. A table comes into being on its first Add; nothing is
 * written until WriteFile hands the whole set to TransferFile.SaveTextFile.
 */
using AldaRen.brivaNix.Business;

namespace App.WallTransfer
{
	/// <summary>
	/// Fills an in-memory peltatro for the wall model, one table row per Add call. Each Add
	/// method returns the value that the table's AddRow gives back.
	/// </summary>
	internal sealed class TransferFileBuilder
	{
		private TransferFile _file;

		public TransferFileBuilder()
		{
			// The file type and storage kind fixed here are used by StorageFactory for every table
			// and for the writer that WriteFile uses.
			_file = new TransferFile(TransferFileType.spWallModelTransferFile, StorageKind.Object);
		}
		
		private bool _VerboseTextFile;
		/// <summary>
		/// Passed to SaveTextFile on each WriteFile; it takes effect only when the writer reports
		/// IsComplete, and then adds source-name lines for the file type, each table and its column
		/// names.
		/// </summary>
		public bool VerboseTextFile
		{
			get { return _VerboseTextFile; }
			set { _VerboseTextFile = value; }
		}

		public int AddNode(double X, double Y, double Z)
		{
			// Values are boxed into the params array with their declared types; the reader unboxes
			// with exact casts, so X, Y and Z must stay double on both sides.
			return _file.AddRow(TableCode.Nodes, X, Y, Z);
		}
		public int AddNodeRestraintAssignment(uint NodeID, bool XRes, bool YRes, bool ZRes, bool XXRes, bool YYRes, bool ZZRes)
		{
			return _file.AddRow(TableCode.NodeRestraintAssignments, NodeID, XRes, YRes, ZRes, XXRes, YYRes, ZZRes);
		}
		public int AddConcreteMaterial(double E, double Poisson, double LtWtMod, double CompStren, bool BottomAligned)
		{
			return _file.AddRow(TableCode.ConcreteMaterials, E, Poisson, LtWtMod, CompStren, BottomAligned);
		}
		public int AddSteelMaterial(double Yield, double Ultimate)
		{
			return _file.AddRow(TableCode.SteelMaterials, Yield, Ultimate);
		}
		public int AddPlateCrackingCoefficients(double KMyPositive, double KMzPositive, double KMyNegative, double KMzNegative)
		{
			return _file.AddRow(TableCode.PlateCrackingCoefficients, KMyPositive, KMzPositive, KMyNegative, KMzNegative);
		}
		public int AddPlateDesignCriteria(int MaterialID, double MAxialDLFac, double MAxialLLFac, double MAxialWFac, double MAxialSFac, double MAxialEFac, double MStrengthReductionFactor, double MMomentFac, double MBendingDLFac, bool DesignForMaxs, bool DesignForMins)
		{
			// MaterialID is an int here but a byte in AddWallStiffenerDesignCriteria; each reader
			// method casts to the type its builder method boxes.
			return _file.AddRow(TableCode.PlateDesignCriteria, MaterialID, MAxialDLFac, MAxialLLFac, MAxialWFac, MAxialSFac, MAxialEFac, MStrengthReductionFactor, MMomentFac, MBendingDLFac, DesignForMaxs, DesignForMins);
		}
		public int AddPointLoadAssignment(uint AreaID, byte Direction, double X, double Y, double Z, double Mx, double My, double Mz, double LoadMagnitude)
		{
			return _file.AddRow(TableCode.PointLoadAssignments, AreaID, Direction, X, Y, Z, Mx, My, Mz, LoadMagnitude);
		}
		public int AddLineLoadAssignment(uint AreaID, uint Segment, byte Direction, double a, double b, double StartMagnitude, double EndMagnitude)
		{
			return _file.AddRow(TableCode.LineLoadAssignments, AreaID, Segment, Direction, a, b, StartMagnitude, EndMagnitude);
		}
		public int AddAreaLoadAssignment(uint AreaID, byte Direction, double X, double Y, double Magnitude)
		{
			return _file.AddRow(TableCode.AreaLoadAssignments, AreaID, Direction, X, Y, Magnitude);
		}
		public int AddPointSpring(double Kx, double Ky, double Kz, double Kxx, double Kyy, double Kzz)
		{
			return _file.AddRow(TableCode.PointSprings, Kx, Ky, Kz, Kxx, Kyy, Kzz);
		}
		public int AddPointSpringAssignment(uint NodeID, uint PointSpringID)
		{
			return _file.AddRow(TableCode.PointSpringAssignments, NodeID, PointSpringID);
		}
		public int AddAreaElement(uint ID, uint NodeI, uint NodeJ, uint NodeK, double Thickness, uint MaterialID, uint SectionGroupID, uint RotationAngleID, uint EccentricityID)
		{
			return _file.AddRow(TableCode.AreaElements, ID, NodeI, NodeJ, NodeK, Thickness, MaterialID, SectionGroupID, RotationAngleID, EccentricityID);
		}
		public int AddLineElement(uint ID, uint NodeI, uint NodeJ, uint MaterialID, uint StiffenerSectionID, uint EngineeredWallSectionID, uint WallDimensionsID)
		{
			return _file.AddRow(TableCode.LineElements, ID, NodeI, NodeJ, MaterialID, StiffenerSectionID, EngineeredWallSectionID, WallDimensionsID);
		}
		public int AddLoadCombination(byte CodeID)
		{
			return _file.AddRow(TableCode.LoadCombinations, CodeID);
		}
		public int AddLoadCombinationFactor(uint CombinationID, byte Type, double Factor)
		{
			return _file.AddRow(TableCode.LoadCombinationFactors, CombinationID, Type, Factor);
		}
		public int AddWallDesignOption(byte RebarUnits, byte SectionPropertiesToUse, bool IncludeElementSelfWeight)
		{
			// The three wall option tables have Add methods but no Count method in
			// TransferFileReader, whose Read methods for them throw if the table was never added.
			return _file.AddRow(TableCode.spWallDesignOptions, RebarUnits, SectionPropertiesToUse, IncludeElementSelfWeight);
		}
		public int AddWallEnvironmentOption(bool IncludeBiaxialInteraction)
		{
			return _file.AddRow(TableCode.spWallEnvironmentOptions, IncludeBiaxialInteraction);
		}
		public int AddWallAnalysisOption(bool GeometricStiffness, bool ConsiderStiffeners)
		{
			return _file.AddRow(TableCode.spWallAnalysisOptions, GeometricStiffness, ConsiderStiffeners);
		}
		public int AddWallStiffenerSection(byte Type, byte RebarSizeID, double EffectiveWidth, double Height, double KMy, double KMz, double ClearSpacing, double ConcreteCover)
		{
			return _file.AddRow(TableCode.spWallStiffenerSections, Type, RebarSizeID, EffectiveWidth, Height, KMy, KMz, ClearSpacing, ConcreteCover);
		}
		public int AddWallStiffenerCrackingCoefficient(double PositiveI, double PositiveJ, double NegativeI, double NegativeJ)
		{
			return _file.AddRow(TableCode.spWallStiffenerCrackingCoefficients, PositiveI, PositiveJ, NegativeI, NegativeJ);
		}
		public int AddWallStiffenerDesignCriteria(byte MaterialID, double DLFac, double LLFac, double WFac, double SFac, double EFac, double StrenghtRedFac)
		{
			return _file.AddRow(TableCode.spWallStiffenerDesignCriteria, MaterialID, DLFac, LLFac, WFac, SFac, EFac, StrenghtRedFac);
		}
		public int AddWallRow(double XIncrement)
		{
			return _file.AddRow(TableCode.spWallRows, XIncrement);
		}
		public bool WriteFile(string FName)
		{
			// The bool from SaveTextFile is dropped and true is returned; an exception raised
			// while saving still reaches the caller.
			_file.SaveTextFile(FName, VerboseTextFile);
			return true;
		}
	}
}
