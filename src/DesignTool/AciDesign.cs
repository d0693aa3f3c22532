/*
 * Provides a COM-creatable object whose 25 methods each hand their arguments unchanged to a static
 * StatusMessenger method and pass its byte result back. No fields are declared, so the object
 * itself carries no state between calls. Clients reach it only through the nested IAciDesign
 * interface, because ClassInterfaceType.None suppresses an automatic class interface. Every member
 * there carries a fixed DispId from 1 to 25 for late-bound dispatch. The parameter order of the
 * class methods, the interface and the forwarded calls must stay aligned.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace DesignTool
{
	/// <summary>
	/// The ProgId string is the name COM clients use to create the object, so editing it stops
	/// existing creation by that name from working.
	/// </summary>
	[
		ComClass,
		ClassInterface(ClassInterfaceType.None),
		ProgId("spWallDesignACI05.clsDesign")
	]
	class AciDesign : AciDesign.IAciDesign
	{
		/// <summary>
		/// COM can only activate a type that has a public parameterless constructor. This one is
		/// empty because there is nothing to initialise.
		/// </summary>
		public AciDesign() : base()
		{
		}

		/// <summary>
		/// The flag and the DesignInput reference go on to StatusMessenger.RunDesign; this method
		/// adds no checks of its own.
		/// </summary>
		public byte RunDesign(bool flag, App.Support.DesignInput input)
		{
			return StatusMessenger.RunDesign(flag, input);
		}

		/// <summary>
		/// The byte comes from StatusMessenger.ClearModel; this method reads nothing else.
		/// </summary>
		public byte GetResult()
		{
			return StatusMessenger.ClearModel();
		}

		/// <summary>
		/// The ref parameter is marshalled both ways, so a value changed by StatusMessenger.GetDesignStatus
		/// reaches the caller's variable.
		/// </summary>
		public byte GetDesignStatus(ref byte value)
		{
			return StatusMessenger.GetDesignStatus(ref value);
		}

		public byte setEngineUnits(byte value)
		{
			return StatusMessenger.SetEngineUnits(value);
		}

		/// <summary>
		/// The int is not range-checked here, so zero or a negative level reaches StatusMessenger
		/// unchanged.
		/// </summary>
		public byte setNumberOfNodes(int level)
		{
			return StatusMessenger.SetNumberOfNodes(level);
		}

		/// <summary>
		/// Like the node setter, it forwards any int, including zero or a negative count, with no
		/// validation.
		/// </summary>
		public byte setNumberOfPlates(int count)
		{
			return StatusMessenger.SetNumberOfPlates(count);
		}

		/// <summary>
		/// Argument order must match StatusMessenger.SetPlate exactly; many neighbouring parameters
		/// share a type, so a swap still compiles but passes the wrong value.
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
			return StatusMessenger.SetPlate(index, value1, value2, value3, value4, option1, value5, value6, value7, value8, value9, value10, option2, option3, option4, value11, value12, value13, value14);
		}

		public byte setNumberOfStiffeners(int bar)
		{
			return StatusMessenger.SetNumberOfStiffeners(bar);
		}

		/// <summary>
		/// Floats and bytes alternate here, so reordering parameters will not always fail to
		/// compile; keep this list, the interface member and the SetStiffener call in the same order.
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
			return StatusMessenger.SetStiffener(index, option1, option2, value1, value2, value3, value4, value5, value6, value7, option3, value8, value9, value10, value11, value12, option4, value13, value14, value15, value16, option5);
		}

		/// <summary>
		/// Passed to SetNumberOfLoadCombinations as is; there is no bounds check in this layer.
		/// </summary>
		public byte setNumberOfLoadCombinations(int grade)
		{
			return StatusMessenger.SetNumberOfLoadCombinations(grade);
		}

		/// <summary>
		/// The call goes to StatusMessenger.SetCombinationLevel; the short and the byte keep their
		/// original widths and are not checked.
		/// </summary>
		public byte setNumberOfCases(short value, byte option)
		{
			return StatusMessenger.SetCombinationLevel(value, option);
		}

		/// <summary>
		/// After the index come six float and short pairs, twelve ref slots in all. The caller sees
		/// their updated contents once StatusMessenger returns.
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
			return StatusMessenger.GetEnvelopedNodeDisplacements(index, ref value1, ref count1, ref value2, ref count2, ref value3, ref count3, ref value4, ref count4, ref value5, ref count5, ref value6, ref count6);
		}

		/// <summary>
		/// GetPlateDesign writes thirteen ref slots: a byte, four floats, a short, a byte, four
		/// floats, a short and a byte.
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
			return StatusMessenger.GetPlateDesign(index, ref option1, ref value1, ref value2, ref value3, ref value4, ref count1, ref option2, ref value5, ref value6, ref value7, ref value8, ref count2, ref option3);
		}

		/// <summary>
		/// Forwards to GetStiffenerFlexure. The seven values after the index are all ref and are
		/// returned to the caller.
		/// </summary>
		public byte getDesignStiffFlex(int index, ref float value1, ref float value2, ref short count, ref float value3, ref float value4, ref float value5, ref byte option)
		{
			return StatusMessenger.GetStiffenerFlexure(index, ref value1, ref value2, ref count, ref value3, ref value4, ref value5, ref option);
		}

		/// <summary>
		/// Forwards to GetStiffenerShear. It has thirteen ref slots, with a short at the head of
		/// each float run and one byte last.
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
			return StatusMessenger.GetStiffenerShear(index, ref value1, ref count1, ref value2, ref value3, ref value4, ref value5, ref value6, ref count2, ref value7, ref value8, ref value9, ref value10, ref option);
		}

		/// <summary>
		/// Forwards to GetStiffenerTorsion; the lone short is third, and two bytes close the list.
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
			return StatusMessenger.GetStiffenerTorsion(index, ref value1, ref value2, ref count, ref value3, ref value4, ref value5, ref value6, ref option1, ref option2);
		}

		/// <summary>
		/// The data comes from StatusMessenger.GetStiffenerTotals: six ref floats and then two ref
		/// bytes.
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
			return StatusMessenger.GetStiffenerTotals(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref option1, ref option2);
		}
		
		/// <summary>
		/// The string is passed by ref together with a separate length; the two are handed on
		/// unchanged for StatusMessenger.LoadResults to use.
		/// </summary>
		public byte LoadResults(ref string title, int length)
		{
			return StatusMessenger.LoadResults(ref title, length);
		}

		/// <summary>
		/// Both the title and its length are ref, so either may be replaced by StatusMessenger.WriteResults
		/// before the call returns.
		/// </summary>
		public byte WriteResults(ref string title, ref int length)
		{
			return StatusMessenger.WriteResults(ref title, ref length);
		}

		/// <summary>
		/// Only the two result floats are ref and come back; value1, value2 and option are inputs
		/// only.
		/// </summary>
		public byte getCodeConcreteModulusParameters(float value1, float value2, byte option, ref float result1, ref float result2)
		{
			return StatusMessenger.GetConcreteModulusParameters(value1, value2, option, ref result1, ref result2);
		}

		/// <summary>
		/// Both option bytes go on to SetModelOptions without change.
		/// </summary>
		public byte setModelOptions(byte option1, byte option2)
		{
			return StatusMessenger.SetModelOptions(option1, option2);
		}

		/// <summary>
		/// Backed by GetPlateShearSteel. option1 comes before the index here, reversing the usual
		/// order, so callers must match it.
		/// </summary>
		public byte ComputeCapacity(byte option1, int index, ref float value1, ref float value2, ref float value3, ref float value4, ref short count, ref byte option2)
		{
			return StatusMessenger.GetPlateShearSteel(option1, index, ref value1, ref value2, ref value3, ref value4, ref count, ref option2);
		}
		
		/// <summary>
		/// Backed by GetPlateFlexureSteel, and it also takes the option byte ahead of the index.
		/// </summary>
		public byte ComputeStress(byte option1, int index, ref float value1, ref float value2, ref short count, ref byte option2)
		{
			return StatusMessenger.GetPlateFlexureSteel(option1, index, ref value1, ref value2, ref count, ref option2);
		}

		/// <summary>
		/// Calls GetCrackingRatios. The index, count and option go in by value, and the two ref
		/// floats carry the outputs.
		/// </summary>
		public byte ComputeFactor(int index, short count, byte option, ref float value1, ref float value2)
		{
			return StatusMessenger.GetCrackingRatios(index, count, option, ref value1, ref value2);
		}

		/// <summary>
		/// Calls SetCrackingRatios. Every argument is by value, so the returned byte is the only
		/// thing the caller gets back.
		/// </summary>
		public byte ComputeLength(int index, short count, float value1, float value2)
		{
			return StatusMessenger.SetCrackingRatios(index, count, value1, value2);
		}

		/// <summary>
		/// Members are numbered 0 to 8 by declaration order. Adding one anywhere but the end
		/// changes the values of the ones after it.
		/// </summary>
		public enum AciCode : int
		{
			Code0, Code1, Code2, Code3, Code4, Code5, Code6, Code7, Code8
		}

		/// <summary>
		/// Marking the nested interface ComVisible(true) exposes it to COM regardless of the
		/// assembly default.
		/// </summary>
		[ComVisible(true)]
		public interface IAciDesign
		{
			/// <summary>
			/// Dispatch numbers are how late-bound callers find members. Renumbering or reusing one
			/// redirects existing calls.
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
			/// Each type must match AciDesign.setPlate for the implementation to compile.
			/// Same-typed parameters can still drift apart silently.
			/// </summary>
			[DispId(7)]
			byte setPlate(int index, float value1, float value2, float value3, float value4, byte option1, float value5, float value6, float value7, float value8, float value9, float value10, byte option2, byte option3, byte option4, float value11, float value12, float value13, float value14);

			[DispId(8)]
			byte setNumberOfStiffeners(int bar);

			/// <summary>
			/// Every byte and float position must match AciDesign.setStiffener one for one.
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

			/// <summary>
			/// The two result parameters are the only ref outputs of this member.
			/// </summary>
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
			/// Dispatch number 25 is the highest one assigned; another member would use 26.
			/// </summary>
			[DispId(25)]
			byte ComputeLength(int index, short count, float value1, float value2);
		}
	}
}
