/*
 * Exposes a design engine to COM clients under a registered ProgId, forwarding each member of the
 * nested ICsaDesign interface to the same-named or nearby static method on LogHelper. Every method
 * passes its arguments in the order received and returns LogHelper's byte result unchanged, so
 * status codes and any values written to ref parameters come straight from LogHelper. The class
 * has no fields, so every instance reaches the same static LogHelper methods. The interface pairs
 * setters for units, counts, plates, stiffeners and load combinations with getters for results,
 * and this class checks no call order between them.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;


namespace App.Sections
{
	/// <summary>
	/// COM clients use this ProgId to create the class once it is registered, so renaming it breaks
	/// clients that create it by name. ClassInterfaceType.None stops an automatic class interface
	/// from being generated, so clients see only ICsaDesign and its fixed DispIds.
	/// </summary>
	[ProgId("spWallDesignCSA94.clsDesign")]
	[ClassInterface(ClassInterfaceType.None)]
	[Microsoft.VisualBasic.ComClass]
	internal class CsaDesign : CsaDesign.ICsaDesign
	{
		/// <summary>
		/// COM activation needs a public parameterless constructor. It has nothing to set up
		/// because the class keeps no fields.
		/// </summary>
		public CsaDesign() : base()
		{
		}

		/// <summary>
		/// The validate flag and input go to LogHelper as given, and the byte it returns is passed
		/// back without being read here.
		/// </summary>
		public byte RunDesign(bool validate, App.Support.DesignInput input)
		{
			return LogHelper.RunDesign(validate, input);
		}

		/// <summary>
		/// This delegates to LogHelper.ClearModel, so whatever ClearModel does to the model happens
		/// on every GetStatus call.
		/// </summary>
		public byte GetStatus()
		{
			return LogHelper.ClearModel();
		}

		/// <summary>
		/// flag is passed by reference so LogHelper can write into the caller's variable, which COM
		/// exposes as an in/out argument.
		/// </summary>
		public byte GetDesignStatus(ref byte flag)
		{
			return LogHelper.GetDesignStatus(ref flag);
		}

		public byte setEngineUnits(byte flag)
		{
			return LogHelper.SetEngineUnits(flag);
		}

		/// <summary>
		/// Like the other count setters, this forwards the int without a range check, so zero or
		/// negative values reach LogHelper as given.
		/// </summary>
		public byte setNumberOfNodes(int index)
		{
			return LogHelper.SetNumberOfNodes(index);
		}

		public byte setNumberOfPlates(int index)
		{
			return LogHelper.SetNumberOfPlates(index);
		}

		/// <summary>
		/// All nineteen arguments are forwarded by position, and most share the float type.
		/// Swapping two of them here or in the interface still compiles but feeds wrong values, so
		/// this order must match LogHelper.SetPlate and DispId 7 exactly.
		/// </summary>
		public byte setPlate(int index, float value1, float value2, float value3, float value4, byte option1, float value5, float value6, float value7, float value8, float value9, float value10, byte option2, byte option3, byte option4, float value11, float value12, float value13, float value14)
		{
			return LogHelper.SetPlate(index, value1, value2, value3, value4, option1, value5, value6, value7, value8, value9, value10, option2, option3, option4, value11, value12, value13, value14);
		}

		public byte setNumberOfStiffeners(int index)
		{
			return LogHelper.SetNumberOfStiffeners(index);
		}

		/// <summary>
		/// The twenty-two arguments mix bytes and floats in runs. A float moved within a run still
		/// compiles, so check this order against LogHelper.SetStiffener whenever either side
		/// changes.
		/// </summary>
		public byte setStiffener(int index, byte option1, byte option2, float value1, float value2, float value3, float value4, float value5, float value6, float value7, byte option3, float value8, float value9, float value10, float value11, float value12, byte option4, float value13, float value14, float value15, float value16, byte option5)
		{
			return LogHelper.SetStiffener(index, option1, option2, value1, value2, value3, value4, value5, value6, value7, option3, value8, value9, value10, value11, value12, option4, value13, value14, value15, value16, option5);
		}

		public byte setNumberOfLoadCombinations(int index)
		{
			return LogHelper.SetNumberOfLoadCombinations(index);
		}

		/// <summary>
		/// The name differs from the target: size and option go to LogHelper.SetCombinationLevel
		/// unchanged.
		/// </summary>
		public byte setNumberOfCases(short size, byte option)
		{
			return LogHelper.SetCombinationLevel(size, option);
		}

		/// <summary>
		/// The result comes back as six float/short pairs, each float directly followed by its
		/// short. The caller sees whatever LogHelper leaves in them, or its own values if LogHelper
		/// writes none.
		/// </summary>
		public byte getEnvelopedNodeDisplacements(int index, ref float value1, ref short count1, ref float value2, ref short count2, ref float value3, ref short count3, ref float value4, ref short count4, ref float value5, ref short count5, ref float value6, ref short count6)
		{
			return LogHelper.GetEnvelopedNodeDisplacements(index, ref value1, ref count1, ref value2, ref count2, ref value3, ref count3, ref value4, ref count4, ref value5, ref count5, ref value6, ref count6);
		}

		/// <summary>
		/// The fourteen ref outputs follow a repeating shape: a flag, four floats, a short, a flag,
		/// four floats, a short and a final flag, all forwarded in that order to GetPlateDesign.
		/// </summary>
		public byte getDesignPlate(int index, ref byte flag1, ref float value1, ref float value2, ref float value3, ref float value4, ref short count1, ref byte flag2, ref float value5, ref float value6, ref float value7, ref float value8, ref short count2, ref byte flag3)
		{
			return LogHelper.GetPlateDesign(index, ref flag1, ref value1, ref value2, ref value3, ref value4, ref count1, ref flag2, ref value5, ref value6, ref value7, ref value8, ref count2, ref flag3);
		}

		public byte getDesignStiffFlex(int index, ref float value1, ref float value2, ref short count, ref float value3, ref float value4, ref float value5, ref byte flag)
		{
			return LogHelper.GetStiffenerFlexure(index, ref value1, ref value2, ref count, ref value3, ref value4, ref value5, ref flag);
		}

		public byte getDesignStiffShear(int index, ref float value1, ref short count1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref short count2, ref float value7, ref float value8, ref float value9, ref float value10, ref byte flag)
		{
			return LogHelper.GetStiffenerShear(index, ref value1, ref count1, ref value2, ref value3, ref value4, ref value5, ref value6, ref count2, ref value7, ref value8, ref value9, ref value10, ref flag);
		}

		public byte getTorsionNeededStif(int index, ref float value1, ref float value2, ref short count, ref float value3, ref float value4, ref float value5, ref float value6, ref byte flag1, ref byte flag2)
		{
			return LogHelper.GetStiffenerTorsion(index, ref value1, ref value2, ref count, ref value3, ref value4, ref value5, ref value6, ref flag1, ref flag2);
		}

		public byte getSegmentResultsUsage(int index, ref float value1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref byte flag1, ref byte flag2)
		{
			return LogHelper.GetStiffenerTotals(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref flag1, ref flag2);
		}

		/// <summary>
		/// text is by reference so LogHelper can replace the caller's string, while index goes in
		/// by value.
		/// </summary>
		public byte LoadResults(ref string text, int index)
		{
			return LogHelper.LoadResults(ref text, index);
		}

		/// <summary>
		/// Both text and count are by reference, so LogHelper may change either one for the caller.
		/// </summary>
		public byte WriteResults(ref string text, ref int count)
		{
			return LogHelper.WriteResults(ref text, ref count);
		}

		/// <summary>
		/// Only output1 and output2 can carry results back; value1, value2 and option are inputs
		/// passed by value.
		/// </summary>
		public byte getCodeConcreteModulusParameters(float value1, float value2, byte option, ref float output1, ref float output2)
		{
			return LogHelper.GetConcreteModulusParameters(value1, value2, option, ref output1, ref output2);
		}

		public byte setModelOptions(byte option1, byte option2)
		{
			return LogHelper.SetModelOptions(option1, option2);
		}

		/// <summary>
		/// Unlike most members, option comes before index here, matching the order
		/// LogHelper.GetPlateShearSteel expects.
		/// </summary>
		public byte ComputeStirrupSpacing(byte option, int index, ref float value1, ref float value2, ref float value3, ref float value4, ref short count, ref byte flag)
		{
			return LogHelper.GetPlateShearSteel(option, index, ref value1, ref value2, ref value3, ref value4, ref count, ref flag);
		}

		public byte ComputeTensionLimit(byte option, int index, ref float value1, ref float value2, ref short count, ref byte flag)
		{
			return LogHelper.GetPlateFlexureSteel(option, index, ref value1, ref value2, ref count, ref flag);
		}

		/// <summary>
		/// This routes to LogHelper.GetCrackingRatios and reads two floats back by reference.
		/// ComputeCrackWidth below is its counterpart, sending two floats in by value to
		/// SetCrackingRatios.
		/// </summary>
		public byte ComputeDeflection(int index, short count, byte option, ref float value1, ref float value2)
		{
			return LogHelper.GetCrackingRatios(index, count, option, ref value1, ref value2);
		}

		public byte ComputeCrackWidth(int index, short count, float value1, float value2)
		{
			return LogHelper.SetCrackingRatios(index, count, value1, value2);
		}

		/// <summary>
		/// The nine members take implicit values 0 through 8, so Code0 is 0 and Code8 is 8.
		/// Inserting or reordering a member shifts every later value.
		/// </summary>
		public enum CsaStatus : int
		{
			Code0,
			Code1,
			Code2,
			Code3,
			Code4,
			Code5,
			Code6,
			Code7,
			Code8
		}

		/// <summary>
		/// ComVisible exposes this interface to COM. Late-bound clients call its members by DispId,
		/// so each number must stay with its method, and a new member needs a new number.
		/// </summary>
		[ComVisible(true)]
		public interface ICsaDesign
		{
			[DispId(1)]
			byte RunDesign(bool validate, App.Support.DesignInput input);
			[DispId(2)]
			byte GetStatus();
			[DispId(3)]
			byte GetDesignStatus(ref byte flag);
			[DispId(4)]
			byte setEngineUnits(byte flag);
			[DispId(5)]
			byte setNumberOfNodes(int index);
			[DispId(6)]
			byte setNumberOfPlates(int index);
			[DispId(7)]
			byte setPlate(int index, float value1, float value2, float value3, float value4, byte option1, float value5, float value6, float value7, float value8, float value9, float value10, byte option2, byte option3, byte option4, float value11, float value12, float value13, float value14);
			[DispId(8)]
			byte setNumberOfStiffeners(int index);
			[DispId(9)]
			byte setStiffener(int index, byte option1, byte option2, float value1, float value2, float value3, float value4, float value5, float value6, float value7, byte option3, float value8, float value9, float value10, float value11, float value12, byte option4, float value13, float value14, float value15, float value16, byte option5);
			[DispId(10)]
			byte setNumberOfLoadCombinations(int index);
			[DispId(11)]
			byte setNumberOfCases(short size, byte option);
			/// <summary>
			/// DispIds 12 through 17 are getters whose results travel only through ref parameters.
			/// The byte return carries LogHelper's status.
			/// </summary>
			[DispId(12)]
			byte getEnvelopedNodeDisplacements(int index, ref float value1, ref short count1, ref float value2, ref short count2, ref float value3, ref short count3, ref float value4, ref short count4, ref float value5, ref short count5, ref float value6, ref short count6);
			[DispId(13)]
			byte getDesignPlate(int index, ref byte flag1, ref float value1, ref float value2, ref float value3, ref float value4, ref short count1, ref byte flag2, ref float value5, ref float value6, ref float value7, ref float value8, ref short count2, ref byte flag3);
			[DispId(14)]
			byte getDesignStiffFlex(int index, ref float value1, ref float value2, ref short count, ref float value3, ref float value4, ref float value5, ref byte flag);
			[DispId(15)]
			byte getDesignStiffShear(int index, ref float value1, ref short count1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref short count2, ref float value7, ref float value8, ref float value9, ref float value10, ref byte flag);
			[DispId(16)]
			byte getTorsionNeededStif(int index, ref float value1, ref float value2, ref short count, ref float value3, ref float value4, ref float value5, ref float value6, ref byte flag1, ref byte flag2);
			[DispId(17)]
			byte getSegmentResultsUsage(int index, ref float value1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref byte flag1, ref byte flag2);
			[DispId(18)]
			byte LoadResults(ref string text, int index);
			[DispId(19)]
			byte WriteResults(ref string text, ref int count);
			[DispId(20)]
			byte getCodeConcreteModulusParameters(float value1, float value2, byte option, ref float output1, ref float output2);
			[DispId(21)]
			byte setModelOptions(byte option1, byte option2);
			[DispId(22)]
			byte ComputeStirrupSpacing(byte option, int index, ref float value1, ref float value2, ref float value3, ref float value4, ref short count, ref byte flag);
			[DispId(23)]
			byte ComputeTensionLimit(byte option, int index, ref float value1, ref float value2, ref short count, ref byte flag);
			[DispId(24)]
			byte ComputeDeflection(int index, short count, byte option, ref float value1, ref float value2);
			[DispId(25)]
			byte ComputeCrackWidth(int index, short count, float value1, float value2);
		}
	}
}
