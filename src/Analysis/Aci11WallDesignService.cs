/*
 * Exposes a wall design engine to COM clients through a registered class whose methods each pass
 * their arguments, unchanged and in the same order, to a static method on MessageRelay and return
 * that method's byte result as is. The class has no fields, so nothing is computed or cached here.
 * Any model a caller builds with the set methods and reads back with the get methods lives behind
 * MessageRelay. Ref parameters carry outputs back: whatever MessageRelay writes into them reaches
 * the COM caller when the call returns.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace Analysis
{
    /// <summary>
    /// COM clients create this class by the ProgId string, so changing it breaks any client that
    /// looks it up by name. ClassInterfaceType.None stops a class interface from being generated,
    /// which leaves the nested IAci11WallDesignService as the only dispatch surface.
    /// </summary>
    [ProgId("spWallDesignACI11.clsDesign")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComClass]
    internal class Aci11WallDesignService : Aci11WallDesignService.IAci11WallDesignService
    {
        /// <summary>
        /// COM activation needs a public parameterless constructor. It does nothing because the
        /// instance holds no state, so separate instances reach the same static MessageRelay
        /// members.
        /// </summary>
        public Aci11WallDesignService()
        {
        }

        /// <summary>
        /// The flag and the DesignInput object go straight through. A null input is not checked
        /// here and reaches MessageRelay as is.
        /// </summary>
        public byte RunDesign(bool flag, App.Support.DesignInput input)
        {
            return MessageRelay.RunDesign(flag, input);
        }

        /// <summary>
        /// This calls MessageRelay.ClearModel, so a client using GetStatusCode runs ClearModel and
        /// receives its byte result.
        /// </summary>
        public byte GetStatusCode()
        {
            return MessageRelay.ClearModel();
        }

        /// <summary>
        /// The flag is passed by reference, so a value MessageRelay stores in it is what the caller
        /// sees, alongside the returned byte.
        /// </summary>
        public byte GetDesignStatus(ref byte flag)
        {
            return MessageRelay.GetDesignStatus(ref flag);
        }

        public byte setEngineUnits(byte flag)
        {
            return MessageRelay.SetEngineUnits(flag);
        }

        public byte setNumberOfNodes(int index)
        {
            return MessageRelay.SetNumberOfNodes(index);
        }

        public byte setNumberOfPlates(int index)
        {
            return MessageRelay.SetNumberOfPlates(index);
        }

        /// <summary>
        /// All nineteen values go through positionally. The adjacent float parameters share a type,
        /// so reordering this signature or MessageRelay.SetPlate compiles without error but sends
        /// values to the wrong slots.
        /// </summary>
        public byte setPlate(int index, float arg1, float arg2, float arg3, float arg4, byte arg5, float arg6, float arg7, float arg8, float arg9, float arg10, float arg11, byte arg12, byte arg13, byte arg14, float arg15, float arg16, float arg17, float arg18)
        {
            return MessageRelay.SetPlate(index, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18);
        }

        public byte setNumberOfStiffeners(int index)
        {
            return MessageRelay.SetNumberOfStiffeners(index);
        }

        /// <summary>
        /// This uses the same positional pass-through as setPlate, with twenty-two values mixing
        /// byte and float. The groupings must match MessageRelay.SetStiffener exactly.
        /// </summary>
        public byte setStiffener(int index, byte arg1, byte arg2, float arg3, float arg4, float arg5, float arg6, float arg7, float arg8, float arg9, byte arg10, float arg11, float arg12, float arg13, float arg14, float arg15, byte arg16, float arg17, float arg18, float arg19, float arg20, byte arg21)
        {
            return MessageRelay.SetStiffener(index, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20, arg21);
        }

        public byte setNumberOfLoadCombinations(int index)
        {
            return MessageRelay.SetNumberOfLoadCombinations(index);
        }

        /// <summary>
        /// This forwards to MessageRelay.SetCombinationLevel, passing the short and then the byte.
        /// </summary>
        public byte setNumberOfCases(short arg0, byte arg1)
        {
            return MessageRelay.SetCombinationLevel(arg0, arg1);
        }

        /// <summary>
        /// Six float and short pairs come back by reference. Each ref is its own output slot, so
        /// the caller must supply a variable for all twelve, even if it reads only some.
        /// </summary>
        public byte getEnvelopedNodeDisplacements(int index, ref float arg1, ref short arg2, ref float arg3, ref short arg4, ref float arg5, ref short arg6, ref float arg7, ref short arg8, ref float arg9, ref short arg10, ref float arg11, ref short arg12)
        {
            return MessageRelay.GetEnvelopedNodeDisplacements(index, ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7, ref arg8, ref arg9, ref arg10, ref arg11, ref arg12);
        }

        /// <summary>
        /// This maps to MessageRelay.GetPlateDesign. The thirteen ref outputs keep their byte,
        /// float and short types, so COM callers must pass variables of matching types.
        /// </summary>
        public byte getDesignPlate(int index, ref byte arg1, ref float arg2, ref float arg3, ref float arg4, ref float arg5, ref short arg6, ref byte arg7, ref float arg8, ref float arg9, ref float arg10, ref float arg11, ref short arg12, ref byte arg13)
        {
            return MessageRelay.GetPlateDesign(index, ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7, ref arg8, ref arg9, ref arg10, ref arg11, ref arg12, ref arg13);
        }

        public byte getDesignStiffFlex(int index, ref float arg1, ref float arg2, ref short arg3, ref float arg4, ref float arg5, ref float arg6, ref byte arg7)
        {
            return MessageRelay.GetStiffenerFlexure(index, ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
        }

        public byte getDesignStiffShear(int index, ref float arg1, ref short arg2, ref float arg3, ref float arg4, ref float arg5, ref float arg6, ref float arg7, ref short arg8, ref float arg9, ref float arg10, ref float arg11, ref float arg12, ref byte arg13)
        {
            return MessageRelay.GetStiffenerShear(index, ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7, ref arg8, ref arg9, ref arg10, ref arg11, ref arg12, ref arg13);
        }

        public byte getTorsionNeededStif(int index, ref float arg1, ref float arg2, ref short arg3, ref float arg4, ref float arg5, ref float arg6, ref float arg7, ref byte arg8, ref byte arg9)
        {
            return MessageRelay.GetStiffenerTorsion(index, ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7, ref arg8, ref arg9);
        }

        /// <summary>
        /// This forwards to MessageRelay.GetStiffenerTotals. The first six outputs are floats and
        /// the last two are bytes.
        /// </summary>
        public byte getSegmentResultsUsage(int index, ref float arg1, ref float arg2, ref float arg3, ref float arg4, ref float arg5, ref float arg6, ref byte arg7, ref byte arg8)
        {
            return MessageRelay.GetStiffenerTotals(index, ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7, ref arg8);
        }

        /// <summary>
        /// The name goes by reference, so MessageRelay may replace the caller's string, while index
        /// is by value and cannot change for the caller.
        /// </summary>
        public byte LoadResults(ref string name, int index)
        {
            return MessageRelay.LoadResults(ref name, index);
        }

        /// <summary>
        /// Unlike LoadResults, index is also by reference here, so MessageRelay can hand back an
        /// updated index as well as a name.
        /// </summary>
        public byte WriteResults(ref string name, ref int index)
        {
            return MessageRelay.WriteResults(ref name, ref index);
        }

        /// <summary>
        /// This forwards to MessageRelay.GetConcreteModulusParameters. It takes two floats and a
        /// byte as inputs and returns two floats through arg3 and arg4.
        /// </summary>
        public byte getCodeConcreteModulusParameters(float arg0, float arg1, byte arg2, ref float arg3, ref float arg4)
        {
            return MessageRelay.GetConcreteModulusParameters(arg0, arg1, arg2, ref arg3, ref arg4);
        }

        public byte setModelOptions(byte arg0, byte arg1)
        {
            return MessageRelay.SetModelOptions(arg0, arg1);
        }

        /// <summary>
        /// This forwards to MessageRelay.GetPlateShearSteel. arg0 and arg1 go in by value and the
        /// remaining six are ref outputs.
        /// </summary>
        public byte ComputeStressBlock(byte arg0, int arg1, ref float arg2, ref float arg3, ref float arg4, ref float arg5, ref short arg6, ref byte arg7)
        {
            return MessageRelay.GetPlateShearSteel(arg0, arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
        }

        /// <summary>
        /// This forwards to MessageRelay.GetPlateFlexureSteel with the same two inputs as
        /// ComputeStressBlock, followed by four ref outputs.
        /// </summary>
        public byte ComputeDeflection(byte arg0, int arg1, ref float arg2, ref float arg3, ref short arg4, ref byte arg5)
        {
            return MessageRelay.GetPlateFlexureSteel(arg0, arg1, ref arg2, ref arg3, ref arg4, ref arg5);
        }

        /// <summary>
        /// This forwards to MessageRelay.GetCrackingRatios, with three inputs by value and two
        /// float results by reference.
        /// </summary>
        public byte ComputeCrackWidth(int index, short arg1, byte arg2, ref float arg3, ref float arg4)
        {
            return MessageRelay.GetCrackingRatios(index, arg1, arg2, ref arg3, ref arg4);
        }

        /// <summary>
        /// This forwards to MessageRelay.SetCrackingRatios. Every argument is by value, so nothing
        /// comes back except the byte result.
        /// </summary>
        public byte ComputeDevelopmentLength(int index, short arg1, float arg2, float arg3)
        {
            return MessageRelay.SetCrackingRatios(index, arg1, arg2, arg3);
        }

        /// <summary>
        /// The nine members are numbered 0 through 8 without gaps. COM passes enums as their
        /// integer values, so renumbering changes what existing clients send even if the names
        /// stay.
        /// </summary>
        public enum Aci11Option
        {
            Option0 = 0,
            Option1 = 1,
            Option2 = 2,
            Option3 = 3,
            Option4 = 4,
            Option5 = 5,
            Option6 = 6,
            Option7 = 7,
            Option8 = 8,
        }

        /// <summary>
        /// ComVisible(true) exposes this dispatch interface to COM, and the class above implements
        /// each member with one forwarding method.
        /// </summary>
        [ComVisible(true)]
        public interface IAci11WallDesignService
        {
            /// <summary>
            /// DispIds run 1 to 25 in declaration order. Late-bound callers invoke members by these
            /// numbers, so changing or reusing one breaks clients built against the old numbering.
            /// </summary>
            [DispId(1)]
            byte RunDesign(bool flag, App.Support.DesignInput input);

            [DispId(2)]
            byte GetStatusCode();

            [DispId(3)]
            byte GetDesignStatus(ref byte flag);

            [DispId(4)]
            byte setEngineUnits(byte flag);

            [DispId(5)]
            byte setNumberOfNodes(int index);

            [DispId(6)]
            byte setNumberOfPlates(int index);

            [DispId(7)]
            byte setPlate(int index, float arg1, float arg2, float arg3, float arg4, byte arg5, float arg6, float arg7, float arg8, float arg9, float arg10, float arg11, byte arg12, byte arg13, byte arg14, float arg15, float arg16, float arg17, float arg18);

            [DispId(8)]
            byte setNumberOfStiffeners(int index);

            [DispId(9)]
            byte setStiffener(int index, byte arg1, byte arg2, float arg3, float arg4, float arg5, float arg6, float arg7, float arg8, float arg9, byte arg10, float arg11, float arg12, float arg13, float arg14, float arg15, byte arg16, float arg17, float arg18, float arg19, float arg20, byte arg21);

            [DispId(10)]
            byte setNumberOfLoadCombinations(int index);

            [DispId(11)]
            byte setNumberOfCases(short arg0, byte arg1);

            [DispId(12)]
            byte getEnvelopedNodeDisplacements(int index, ref float arg1, ref short arg2, ref float arg3, ref short arg4, ref float arg5, ref short arg6, ref float arg7, ref short arg8, ref float arg9, ref short arg10, ref float arg11, ref short arg12);

            [DispId(13)]
            byte getDesignPlate(int index, ref byte arg1, ref float arg2, ref float arg3, ref float arg4, ref float arg5, ref short arg6, ref byte arg7, ref float arg8, ref float arg9, ref float arg10, ref float arg11, ref short arg12, ref byte arg13);

            [DispId(14)]
            byte getDesignStiffFlex(int index, ref float arg1, ref float arg2, ref short arg3, ref float arg4, ref float arg5, ref float arg6, ref byte arg7);

            [DispId(15)]
            byte getDesignStiffShear(int index, ref float arg1, ref short arg2, ref float arg3, ref float arg4, ref float arg5, ref float arg6, ref float arg7, ref short arg8, ref float arg9, ref float arg10, ref float arg11, ref float arg12, ref byte arg13);

            [DispId(16)]
            byte getTorsionNeededStif(int index, ref float arg1, ref float arg2, ref short arg3, ref float arg4, ref float arg5, ref float arg6, ref float arg7, ref byte arg8, ref byte arg9);

            [DispId(17)]
            byte getSegmentResultsUsage(int index, ref float arg1, ref float arg2, ref float arg3, ref float arg4, ref float arg5, ref float arg6, ref byte arg7, ref byte arg8);

            [DispId(18)]
            byte LoadResults(ref string name, int index);

            [DispId(19)]
            byte WriteResults(ref string name, ref int index);

            [DispId(20)]
            byte getCodeConcreteModulusParameters(float arg0, float arg1, byte arg2, ref float arg3, ref float arg4);

            [DispId(21)]
            byte setModelOptions(byte arg0, byte arg1);

            [DispId(22)]
            byte ComputeStressBlock(byte arg0, int arg1, ref float arg2, ref float arg3, ref float arg4, ref float arg5, ref short arg6, ref byte arg7);

            [DispId(23)]
            byte ComputeDeflection(byte arg0, int arg1, ref float arg2, ref float arg3, ref short arg4, ref byte arg5);

            [DispId(24)]
            byte ComputeCrackWidth(int index, short arg1, byte arg2, ref float arg3, ref float arg4);

            /// <summary>
            /// This is the last DispId, 25. A new member takes a new number so the existing ones
            /// stay put.
            /// </summary>
            [DispId(25)]
            byte ComputeDevelopmentLength(int index, short arg1, float arg2, float arg3);
        }
    }
}
