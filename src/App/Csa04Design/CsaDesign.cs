/*
 * Exposes a COM-creatable object whose 25 methods each pass their arguments straight to a static
 * MessageLogger method and return its byte result untouched. The class has no fields, so it holds
 * no state between calls. COM clients see only the nested ICsaDesign interface, because
 * ClassInterfaceType.None stops a generated class interface. Its DispId numbers fix the dispatch
 * IDs used by late-bound callers. The class methods, the interface members and the forwarded calls
 * must keep their parameters in the same order.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace App.Csa04Design
{
	/// <summary>
	/// The ProgId string is the name COM clients use to create this object, so renaming it stops
	/// existing by-name creation from finding the class.
	/// </summary>
	[
		ProgId("spWallDesignCSA04.clsDesign"),
		ComClass,
		ClassInterface(ClassInterfaceType.None)
	]
	class CsaDesign : CsaDesign.ICsaDesign
	{
		/// <summary>
		/// COM activation needs a public parameterless constructor; it does nothing more because
		/// there is no state to set up.
		/// </summary>
		public CsaDesign() : base()
		{
		}

		/// <summary>
		/// Both arguments are passed through as they are; the DesignInput object is handed on by
		/// reference, not copied here.
		/// </summary>
		public byte RunDesign(bool flag, App.Support.DesignInput input)
		{
			return MessageLogger.RunDesign(flag, input);
		}

		/// <summary>
		/// The byte returned comes from MessageLogger.ClearModel; nothing else is read or returned
		/// here.
		/// </summary>
		public byte GetResult()
		{
			return MessageLogger.ClearModel();
		}

		/// <summary>
		/// Being ref, the byte is marshalled back to the caller after MessageLogger.GetDesignStatus runs, so
		/// any change it makes is visible there.
		/// </summary>
		public byte GetDesignStatus(ref byte value)
		{
			return MessageLogger.GetDesignStatus(ref value);
		}

		public byte setEngineUnits(byte value)
		{
			return MessageLogger.SetEngineUnits(value);
		}

		/// <summary>
		/// No range or sign check happens in this layer, so a zero or negative value reaches
		/// MessageLogger unchanged.
		/// </summary>
		public byte setNumberOfNodes(int level)
		{
			return MessageLogger.SetNumberOfNodes(level);
		}

		/// <summary>
		/// As with the node count, any int, including zero or a negative one, is forwarded without
		/// validation.
		/// </summary>
		public byte setNumberOfPlates(int count)
		{
			return MessageLogger.SetNumberOfPlates(count);
		}

		/// <summary>
		/// The argument order must match MessageLogger.SetPlate; many adjacent parameters share a type,
		/// so a misordering compiles and silently passes wrong values.
		/// </summary>
		public byte setPlate(
			int index,
			float value1,
			float value2,
			float value3,
			float value4,
			byte option1,
			float value5,
			float value6,
			float value7,
			float value8,
			float value9,
			float value10,
			byte option2,
			byte option3,
			byte option4,
			float value11,
			float value12,
			float value13,
			float value14)
		{
			return MessageLogger.SetPlate(index, value1, value2, value3, value4, option1, value5, value6, value7, value8, value9, value10, option2, option3, option4, value11, value12, value13, value14);
		}

		public byte setNumberOfStiffeners(int bar)
		{
			return MessageLogger.SetNumberOfStiffeners(bar);
		}

		/// <summary>
		/// Floats and bytes are interleaved; keep this signature, the ICsaDesign member and the
		/// SetStiffener call in identical order.
		/// </summary>
		public byte setStiffener(
			int index,
			byte option1,
			byte option2,
			float value1,
			float value2,
			float value3,
			float value4,
			float value5,
			float value6,
			float value7,
			byte option3,
			float value8,
			float value9,
			float value10,
			float value11,
			float value12,
			byte option4,
			float value13,
			float value14,
			float value15,
			float value16,
			byte option5)
		{
			return MessageLogger.SetStiffener(index, option1, option2, value1, value2, value3, value4, value5, value6, value7, option3, value8, value9, value10, value11, value12, option4, value13, value14, value15, value16, option5);
		}

		/// <summary>
		/// Forwarded as is to SetNumberOfLoadCombinations, with no bounds check here.
		/// </summary>
		public byte setNumberOfLoadCombinations(int grade)
		{
			return MessageLogger.SetNumberOfLoadCombinations(grade);
		}

		/// <summary>
		/// This maps onto MessageLogger.SetCombinationLevel; the short and the byte keep their
		/// widths and are not checked.
		/// </summary>
		public byte setNumberOfCases(short value, byte option)
		{
			return MessageLogger.SetCombinationLevel(value, option);
		}

		/// <summary>
		/// The twelve ref slots alternate float then short, six pairs in all. The caller's
		/// variables are written back when MessageLogger returns.
		/// </summary>
		public byte getEnvelopedNodeDisplacements(
			int index,
			ref float value1,
			ref short count1,
			ref float value2,
			ref short count2,
			ref float value3,
			ref short count3,
			ref float value4,
			ref short count4,
			ref float value5,
			ref short count5,
			ref float value6,
			ref short count6)
		{
			return MessageLogger.GetEnvelopedNodeDisplacements(index, ref value1, ref count1, ref value2, ref count2, ref value3, ref count3, ref value4, ref count4, ref value5, ref count5, ref value6, ref count6);
		}

		/// <summary>
		/// GetPlateDesign fills thirteen ref slots. Bytes sit first, in the middle and last. Each
		/// group of four floats is followed by one short.
		/// </summary>
		public byte getDesignPlate(
			int index,
			ref byte option1,
			ref float value1,
			ref float value2,
			ref float value3,
			ref float value4,
			ref short count1,
			ref byte option2,
			ref float value5,
			ref float value6,
			ref float value7,
			ref float value8,
			ref short count2,
			ref byte option3)
		{
			return MessageLogger.GetPlateDesign(index, ref option1, ref value1, ref value2, ref value3, ref value4, ref count1, ref option2, ref value5, ref value6, ref value7, ref value8, ref count2, ref option3);
		}

		/// <summary>
		/// Forwards to GetStiffenerFlexure; all seven arguments after the index are ref and come
		/// back to the caller.
		/// </summary>
		public byte getDesignStiffFlex(int index, ref float value1, ref float value2, ref short count, ref float value3, ref float value4, ref float value5, ref byte option)
		{
			return MessageLogger.GetStiffenerFlexure(index, ref value1, ref value2, ref count, ref value3, ref value4, ref value5, ref option);
		}

		/// <summary>
		/// Forwards to GetStiffenerShear. The thirteen ref slots hold two float runs, each run led
		/// by a short, with a single byte at the end.
		/// </summary>
		public byte getDesignStiffShear(
			int index,
			ref float value1,
			ref short count1,
			ref float value2,
			ref float value3,
			ref float value4,
			ref float value5,
			ref float value6,
			ref short count2,
			ref float value7,
			ref float value8,
			ref float value9,
			ref float value10,
			ref byte option)
		{
			return MessageLogger.GetStiffenerShear(index, ref value1, ref count1, ref value2, ref value3, ref value4, ref value5, ref value6, ref count2, ref value7, ref value8, ref value9, ref value10, ref option);
		}

		/// <summary>
		/// Forwards to GetStiffenerTorsion; two trailing bytes follow the floats, and the single
		/// short sits third.
		/// </summary>
		public byte getTorsionNeededStif(
			int index,
			ref float value1,
			ref float value2,
			ref short count,
			ref float value3,
			ref float value4,
			ref float value5,
			ref float value6,
			ref byte option1,
			ref byte option2)
		{
			return MessageLogger.GetStiffenerTorsion(index, ref value1, ref value2, ref count, ref value3, ref value4, ref value5, ref value6, ref option1, ref option2);
		}

		/// <summary>
		/// The values come from MessageLogger.GetStiffenerTotals: six floats and then two bytes,
		/// all ref.
		/// </summary>
		public byte getSegmentResultsUsage(
			int index,
			ref float value1,
			ref float value2,
			ref float value3,
			ref float value4,
			ref float value5,
			ref float value6,
			ref byte option1,
			ref byte option2)
		{
			return MessageLogger.GetStiffenerTotals(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref option1, ref option2);
		}

		/// <summary>
		/// The title is passed by ref alongside an explicit length, both forwarded unchanged to
		/// MessageLogger.LoadResults.
		/// </summary>
		public byte LoadResults(ref string title, int length)
		{
			return MessageLogger.LoadResults(ref title, length);
		}

		/// <summary>
		/// Title and length are both ref, so MessageLogger.WriteResults may replace either before
		/// returning.
		/// </summary>
		public byte WriteResults(ref string title, ref int length)
		{
			return MessageLogger.WriteResults(ref title, ref length);
		}

		/// <summary>
		/// Only result1 and result2 are ref, so they are the only values written back; the two
		/// floats and the option are inputs.
		/// </summary>
		public byte getCodeConcreteModulusParameters(float value1, float value2, byte option, ref float result1, ref float result2)
		{
			return MessageLogger.GetConcreteModulusParameters(value1, value2, option, ref result1, ref result2);
		}

		/// <summary>
		/// Both bytes are forwarded to SetModelOptions unchanged.
		/// </summary>
		public byte setModelOptions(byte option1, byte option2)
		{
			return MessageLogger.SetModelOptions(option1, option2);
		}

		/// <summary>
		/// The values come from GetPlateShearSteel. Unlike most members, option1 comes before the
		/// index, so callers must pass it first.
		/// </summary>
		public byte ComputeCapacity(byte option1, int index, ref float value1, ref float value2, ref float value3, ref float value4, ref short count, ref byte option2)
		{
			return MessageLogger.GetPlateShearSteel(option1, index, ref value1, ref value2, ref value3, ref value4, ref count, ref option2);
		}

		/// <summary>
		/// The values come from GetPlateFlexureSteel; as in ComputeCapacity, the option byte
		/// precedes the index.
		/// </summary>
		public byte ComputeStress(byte option1, int index, ref float value1, ref float value2, ref short count, ref byte option2)
		{
			return MessageLogger.GetPlateFlexureSteel(option1, index, ref value1, ref value2, ref count, ref option2);
		}

		/// <summary>
		/// Forwards to GetCrackingRatios. The index, count and option are inputs, and only the two
		/// floats return values.
		/// </summary>
		public byte ComputeFactor(int index, short count, byte option, ref float value1, ref float value2)
		{
			return MessageLogger.GetCrackingRatios(index, count, option, ref value1, ref value2);
		}

		/// <summary>
		/// Forwards to SetCrackingRatios. Every parameter is by value, so apart from the returned
		/// byte nothing flows back to the caller.
		/// </summary>
		public byte ComputeLength(int index, short count, float value1, float value2)
		{
			return MessageLogger.SetCrackingRatios(index, count, value1, value2);
		}

		/// <summary>
		/// The members take the values 0 through 8 in declaration order. Inserting one before the
		/// end shifts every later value.
		/// </summary>
		public enum CsaCode : int
		{
			Code0, Code1, Code2, Code3, Code4, Code5, Code6, Code7, Code8
		}

		/// <summary>
		/// ComVisible(true) publishes this interface to COM whatever the assembly-wide visibility
		/// setting is.
		/// </summary>
		[ComVisible(true)]
		public interface ICsaDesign
		{
			/// <summary>
			/// Late-bound clients call members by these dispatch numbers. Changing or reusing a
			/// number sends existing callers to a different member.
			/// </summary>
			[DispId(1)]
			byte RunDesign(bool flag, App.Support.DesignInput input);

			[DispId(2)]
			byte GetResult();

			[DispId(3)]
			byte GetDesignStatus(ref byte value);

			[DispId(4)]
			byte setEngineUnits(byte value);

			[DispId(5)]
			byte setNumberOfNodes(int level);

			[DispId(6)]
			byte setNumberOfPlates(int count);

			/// <summary>
			/// The types must match CsaDesign.setPlate for the class to implement this member.
			/// Same-typed neighbours can still be swapped without a compile error.
			/// </summary>
			[DispId(7)]
			byte setPlate(int index, float value1, float value2, float value3, float value4, byte option1, float value5, float value6, float value7, float value8, float value9, float value10, byte option2, byte option3, byte option4, float value11, float value12, float value13, float value14);

			[DispId(8)]
			byte setNumberOfStiffeners(int bar);

			/// <summary>
			/// The float and byte positions must line up with CsaDesign.setStiffener parameter by
			/// parameter.
			/// </summary>
			[DispId(9)]
			byte setStiffener(int index, byte option1, byte option2, float value1, float value2, float value3, float value4, float value5, float value6, float value7, byte option3, float value8, float value9, float value10, float value11, float value12, byte option4, float value13, float value14, float value15, float value16, byte option5);

			[DispId(10)]
			byte setNumberOfLoadCombinations(int grade);

			[DispId(11)]
			byte setNumberOfCases(short value, byte option);

			[DispId(12)]
			byte getEnvelopedNodeDisplacements(int index, ref float value1, ref short count1, ref float value2, ref short count2, ref float value3, ref short count3, ref float value4, ref short count4, ref float value5, ref short count5, ref float value6, ref short count6);

			[DispId(13)]
			byte getDesignPlate(int index, ref byte option1, ref float value1, ref float value2, ref float value3, ref float value4, ref short count1, ref byte option2, ref float value5, ref float value6, ref float value7, ref float value8, ref short count2, ref byte option3);

			[DispId(14)]
			byte getDesignStiffFlex(int index, ref float value1, ref float value2, ref short count, ref float value3, ref float value4, ref float value5, ref byte option);

			[DispId(15)]
			byte getDesignStiffShear(int index, ref float value1, ref short count1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref short count2, ref float value7, ref float value8, ref float value9, ref float value10, ref byte option);

			[DispId(16)]
			byte getTorsionNeededStif(int index, ref float value1, ref float value2, ref short count, ref float value3, ref float value4, ref float value5, ref float value6, ref byte option1, ref byte option2);

			[DispId(17)]
			byte getSegmentResultsUsage(int index, ref float value1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref byte option1, ref byte option2);

			[DispId(18)]
			byte LoadResults(ref string title, int length);

			[DispId(19)]
			byte WriteResults(ref string title, ref int length);

			[DispId(20)]
			byte getCodeConcreteModulusParameters(float value1, float value2, byte option, ref float result1, ref float result2);

			[DispId(21)]
			byte setModelOptions(byte option1, byte option2);

			[DispId(22)]
			byte ComputeCapacity(byte option1, int index, ref float value1, ref float value2, ref float value3, ref float value4, ref short count, ref byte option2);

			[DispId(23)]
			byte ComputeStress(byte option1, int index, ref float value1, ref float value2, ref short count, ref byte option2);

			[DispId(24)]
			byte ComputeFactor(int index, short count, byte option, ref float value1, ref float value2);

			/// <summary>
			/// This is the last dispatch number in use; a new member would take the next free one,
			/// 26.
			/// </summary>
			[DispId(25)]
			byte ComputeLength(int index, short count, float value1, float value2);
		}
	}
}
