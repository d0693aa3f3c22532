/*
 * Loads a whole TransferFile through TextTransferFileReader from a path or a stream, then gives
 * typed access to each table. Every Count method forwards to TransferFile.CountRows, which returns
 * 0 for a table that is absent. Every Read method takes the object array that TransferFile.GetRow
 * returns for its table and unboxes the elements by position into out parameters, in the order and
 * types the builder's matching Add method boxed them.
 */
using System;

namespace App.WallTransfer
{
	/// <summary>
	/// Reads a peltatro and exposes each table through a Count method and a Read method whose
	/// out parameters match the builder's Add order.
	/// </summary>
	internal sealed class TransferFileReader
	{
		private AldaRen.brivaNix.Business.TransferFile _file;
		/// <summary>
		/// Both constructors do all loading up front, so any failure in TextTransferFileReader.Read
		/// surfaces here; _file is not reassigned afterwards.
		/// </summary>
		public TransferFileReader(string FName)
		{
			_file = AldaRen.brivaNix.Business.TextTransferFileReader.Read(FName);
		}
		public TransferFileReader(System.IO.Stream file)
		{
		_file = AldaRen.brivaNix.Business.TextTransferFileReader.Read(file);
		}

		public int CountNodes()
		{
			// Returns 0 instead of throwing when the file holds no node table.
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.Nodes);
		}
		/// <summary>
		/// GetRow throws a plain Exception naming the table when it is absent; calling CountNodes
		/// first avoids that. Each cast is an unbox, which needs the exact boxed type: an element
		/// stored as float or int instead of double raises InvalidCastException, and an array
		/// shorter than three raises IndexOutOfRangeException.
		/// </summary>
		public void ReadNode(out double X, out double Y, out double Z)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.Nodes);
			X = (double)values[0];
			Y = (double)values[1];
			Z = (double)values[2];
		}
		public int CountNodeRestraintAssignments()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.NodeRestraintAssignments);
		}
		public void ReadNodeRestraintAssignment(out uint NodeID, out bool XRes, out bool YRes, out bool ZRes, out bool XXRes, out bool YYRes, out bool ZZRes)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.NodeRestraintAssignments);
			// NodeID unboxes as uint, while the six flags that follow unbox as bool.
			NodeID = (uint)values[0];
			XRes = (bool)values[1];
			YRes = (bool)values[2];
			ZRes = (bool)values[3];
			XXRes = (bool)values[4];
			YYRes = (bool)values[5];
			ZZRes = (bool)values[6];
		}
		public int CountConcreteMaterials()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.ConcreteMaterials);
		}
		public void ReadConcreteMaterial(out double E, out double Poisson, out double LtWtMod, out double CompStren, out bool BottomAligned)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.ConcreteMaterials);
			E = (double)values[0];
			Poisson = (double)values[1];
			LtWtMod = (double)values[2];
			CompStren = (double)values[3];
			BottomAligned = (bool)values[4];
		}
		public int CountSteelMaterials()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.SteelMaterials);
		}
		public void ReadSteelMaterial(out double Yield, out double Ultimate)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.SteelMaterials);
			Yield = (double)values[0];
			Ultimate = (double)values[1];
		}
		public int CountPlateCrackingCoefficients()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.PlateCrackingCoefficients);
		}
		public void ReadPlateCrackingCoefficients(out double KMyPositive, out double KMzPositive, out double KMyNegative, out double KMzNegative)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.PlateCrackingCoefficients);
			KMyPositive = (double)values[0];
			KMzPositive = (double)values[1];
			KMyNegative = (double)values[2];
			KMzNegative = (double)values[3];
		}
		public int CountPlateDesignCriteria()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.PlateDesignCriteria);
		}
		public void ReadPlateDesignCriteria(out int MaterialID, out double MAxialDLFac, out double MAxialLLFac, out double MAxialWFac, out double MAxialSFac, out double MAxialEFac, out double MStrengthReductionFactor, out double MMomentFac, out double MBendingDLFac, out bool DesignForMaxs, out bool DesignForMins)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.PlateDesignCriteria);
			// MaterialID is int in this table, unlike the byte used for stiffener design criteria.
			MaterialID = (int)values[0];
			MAxialDLFac = (double)values[1];
			MAxialLLFac = (double)values[2];
			MAxialWFac = (double)values[3];
			MAxialSFac = (double)values[4];
			MAxialEFac = (double)values[5];
			MStrengthReductionFactor = (double)values[6];
			MMomentFac = (double)values[7];
			MBendingDLFac = (double)values[8];
			DesignForMaxs = (bool)values[9];
			DesignForMins = (bool)values[10];
		}
		public int CountPointLoadAssignments()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.PointLoadAssignments);
		}
		public void ReadPointLoadAssignment(out uint AreaID, out byte Direction, out double X, out double Y, out double Z, out double Mx, out double My, out double Mz, out double LoadMagnitude)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.PointLoadAssignments);
			AreaID = (uint)values[0];
			// Direction sits at index 1 as a byte; in ReadLineLoadAssignment it moves to index 2,
			// after Segment.
			Direction = (byte)values[1];
			X = (double)values[2];
			Y = (double)values[3];
			Z = (double)values[4];
			Mx = (double)values[5];
			My = (double)values[6];
			Mz = (double)values[7];
			LoadMagnitude = (double)values[8];
		}
		public int CountLineLoadAssignments()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.LineLoadAssignments);
		}
		public void ReadLineLoadAssignment(out uint AreaID, out uint Segment, out byte Direction, out double a, out double b, out double StartMagnitude, out double EndMagnitude)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.LineLoadAssignments);
			AreaID = (uint)values[0];
			Segment = (uint)values[1];
			Direction = (byte)values[2];
			// a and b are doubles at indexes 3 and 4, after the two uint IDs and the byte
			// direction.
			a = (double)values[3];
			b = (double)values[4];
			StartMagnitude = (double)values[5];
			EndMagnitude = (double)values[6];
		}
		public int CountAreaLoadAssignments()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.AreaLoadAssignments);
		}
		public void ReadAreaLoadAssignment(out uint AreaID, out byte Direction, out double X, out double Y, out double Magnitude)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.AreaLoadAssignments);
			AreaID = (uint)values[0];
			Direction = (byte)values[1];
			X = (double)values[2];
			Y = (double)values[3];
			Magnitude = (double)values[4];
		}
		public int CountPointSprings()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.PointSprings);
		}
		public void ReadPointSpring(out double Kx, out double Ky, out double Kz, out double Kxx, out double Kyy, out double Kzz)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.PointSprings);
			// Six doubles in the same order AddPointSpring boxes them: three translational
			// stiffnesses, then three rotational.
			Kx = (double)values[0];
			Ky = (double)values[1];
			Kz = (double)values[2];
			Kxx = (double)values[3];
			Kyy = (double)values[4];
			Kzz = (double)values[5];
		}
		public int CountPointSpringAssignments()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.PointSpringAssignments);
		}
		public void ReadPointSpringAssignment(out uint NodeID, out uint PointSpringID)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.PointSpringAssignments);
			NodeID = (uint)values[0];
			PointSpringID = (uint)values[1];
		}
		public int CountAreaElements()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.AreaElements);
		}
		public void ReadAreaElement(out uint ID, out uint NodeI, out uint NodeJ, out uint NodeK, out double Thickness, out uint MaterialID, out uint SectionGroupID, out uint RotationAngleID, out uint EccentricityID)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.AreaElements);
			// Thickness at index 4 is the only double; the other eight columns unbox as uint, so
			// shifting a column makes a cast fail.
			ID = (uint)values[0];
			NodeI = (uint)values[1];
			NodeJ = (uint)values[2];
			NodeK = (uint)values[3];
			Thickness = (double)values[4];
			MaterialID = (uint)values[5];
			SectionGroupID = (uint)values[6];
			RotationAngleID = (uint)values[7];
			EccentricityID = (uint)values[8];
		}
		public int CountLineElements()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.LineElements);
		}
		public void ReadLineElement(out uint ID, out uint NodeI, out uint NodeJ, out uint MaterialID, out uint StiffenerSectionID, out uint EngineeredWallSectionID, out uint WallDimensionsID)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.LineElements);
			ID = (uint)values[0];
			NodeI = (uint)values[1];
			NodeJ = (uint)values[2];
			MaterialID = (uint)values[3];
			StiffenerSectionID = (uint)values[4];
			EngineeredWallSectionID = (uint)values[5];
			WallDimensionsID = (uint)values[6];
		}
		public int CountLoadCombinations()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.LoadCombinations);
		}
		public void ReadLoadCombination(out byte CodeID)
		{
			// A single byte column; only index 0 is read.
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.LoadCombinations);
			CodeID = (byte)values[0];
		}
		public int CountLoadCombinationFactors()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.LoadCombinationFactors);
		}
		public void ReadLoadCombinationFactor(out uint CombinationID, out byte Type, out double Factor)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.LoadCombinationFactors);
			// CombinationID unboxes as uint and Type as byte, matching AddLoadCombinationFactor.
			CombinationID = (uint)values[0];
			Type = (byte)values[1];
			Factor = (double)values[2];
		}
		/// <summary>
		/// The three option tables have no Count method here, so this method and the two after it
		/// throw when the table was never added.
		/// </summary>
		public void ReadWallDesignOption(out byte RebarUnits, out byte SectionPropertiesToUse, out bool IncludeElementSelfWeight)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.spWallDesignOptions);
			RebarUnits = (byte)values[0];
			SectionPropertiesToUse = (byte)values[1];
			IncludeElementSelfWeight = (bool)values[2];
		}
		public void ReadWallAnalysisOption(out bool GeometricStiffness, out bool ConsiderStiffeners)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.spWallAnalysisOptions);
			GeometricStiffness = (bool)values[0];
			ConsiderStiffeners = (bool)values[1];
		}
		public void ReadWallEnvironmentOption(out bool IncludeBiaxialInteraction)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.spWallEnvironmentOptions);
			IncludeBiaxialInteraction = (bool)values[0];
		}
		public int CountWallStiffenerSections()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.spWallStiffenerSections);
		}
		public void ReadWallStiffenerSection(out byte Type, out byte RebarSizeID, out double EffectiveWidth, out double Height, out double KMy, out double KMz, out double ClearSpacing, out double ConcreteCover)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.spWallStiffenerSections);
			// Type and RebarSizeID are bytes at indexes 0 and 1; the six doubles after them follow
			// AddWallStiffenerSection's order.
			Type = (byte)values[0];
			RebarSizeID = (byte)values[1];
			EffectiveWidth = (double)values[2];
			Height = (double)values[3];
			KMy = (double)values[4];
			KMz = (double)values[5];
			ClearSpacing = (double)values[6];
			ConcreteCover = (double)values[7];
		}
		public int CountWallStiffenerCrackingCoefficients()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.spWallStiffenerCrackingCoefficients);
		}
		public void ReadWallStiffenerCrackingCoefficients(out double PositiveI, out double PositiveJ, out double NegativeI, out double NegativeJ)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.spWallStiffenerCrackingCoefficients);
			PositiveI = (double)values[0];
			PositiveJ = (double)values[1];
			NegativeI = (double)values[2];
			NegativeJ = (double)values[3];
		}
		public int CountWallStiffenerDesignCriteria()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.spWallStiffenerDesignCriteria);
		}
		public void ReadWallStiffenerDesignCriteria(out byte MaterialID, out double DLFac, out double LLFac, out double WFac, out double SFac, out double EFac, out double StrenghtRedFac)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.spWallStiffenerDesignCriteria);
			// MaterialID unboxes as byte here; a value stored as int would fail this cast.
			MaterialID = (byte)values[0];
			DLFac = (double)values[1];
			LLFac = (double)values[2];
			WFac = (double)values[3];
			SFac = (double)values[4];
			EFac = (double)values[5];
			StrenghtRedFac = (double)values[6];
		}
		public int CountWallRows()
		{
			return _file.CountRows(AldaRen.brivaNix.Business.TableCode.spWallRows);
		}
		public void ReadWallRow(out double XIncrement)
		{
			object[] values = _file.GetRow(AldaRen.brivaNix.Business.TableCode.spWallRows);
			// A single-column table: only values[0] is read, so any further elements are ignored.
			XIncrement = (double)values[0];
		}
	}
}
