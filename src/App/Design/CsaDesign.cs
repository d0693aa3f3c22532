/*
 * Makes a design engine callable from COM: the class registers under a ProgId and implements the
 * twenty-five members of its nested ICsaDesign interface, each as a single call to a static
 * LogForwarder method whose byte result is returned unchanged. Setter members pass counts and
 * per-item values in. Getter members hand ref parameters down, so results the forwarder writes
 * travel back to the caller. The class has no fields, so model state and any required order of
 * calls live behind LogForwarder, and nothing here checks indices, counts or call order.
 */
using App.Support;

namespace App.Design
{
    /// <summary>
    /// ClassInterfaceType.None suppresses the automatic class interface, so COM clients see only
    /// the members declared on ICsaDesign; a public method added to the class but not to the
    /// interface stays invisible to them. ComClass and ProgId together register the type under the
    /// given name so COM can create it.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::Microsoft.VisualBasic.ComClass]
    [global::System.Runtime.InteropServices.ProgId("bridaTixDesignCSA14.clsDesign")]
    internal class CsaDesign : CsaDesign.ICsaDesign
    {
        /// <summary>
        /// COM creation through the ProgId needs a public parameterless constructor, and it has
        /// nothing to set up because the class keeps no state.
        /// </summary>
        public CsaDesign()
        {
        }

        /// <summary>
        /// The flag and input are passed through untouched, so any null handling of input rests
        /// with LogForwarder.RunDesign.
        /// </summary>
        public byte RunDesign(bool flag, DesignInput input)
        {
            return LogForwarder.RunDesign(flag, input);
        }

        /// <summary>
        /// Initialize does no setup of its own and forwards to LogForwarder.ClearModel, so calling
        /// it again later goes through the same clearing call.
        /// </summary>
        public byte Initialize()
        {
            return LogForwarder.ClearModel();
        }

        /// <summary>
        /// The state byte is passed by reference, so whatever LogForwarder.GetDesignStatus writes into it
        /// reaches the COM caller.
        /// </summary>
        public byte GetDesignStatus(ref byte state)
        {
            return LogForwarder.GetDesignStatus(ref state);
        }

        /// <summary>
        /// Unlike in GetDesignStatus, the byte named state is a value parameter here, so nothing
        /// flows back through it and only the return byte reports the outcome.
        /// </summary>
        public byte setEngineUnits(byte state)
        {
            return LogForwarder.SetEngineUnits(state);
        }

        /// <summary>
        /// The int reaches LogForwarder.SetNumberOfNodes unchecked, so zero or negative counts
        /// arrive there as they are.
        /// </summary>
        public byte setNumberOfNodes(int index)
        {
            return LogForwarder.SetNumberOfNodes(index);
        }

        public byte setNumberOfPlates(int index)
        {
            return LogForwarder.SetNumberOfPlates(index);
        }

        /// <summary>
        /// The nineteen values after index are positional and many share the float type, so
        /// reordering arguments here or in SetPlate still compiles but assigns values to the wrong
        /// slots; the order must match the forwarder's parameter list one to one.
        /// </summary>
        public byte setPlate(int index, float value1, float value2, float value3, float value4, byte value5, float value6, float value7, float value8, float value9, float value10, float value11, byte value12, byte value13, byte value14, float value15, float value16, float value17, float value18)
        {
            return LogForwarder.SetPlate(index, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10, value11, value12, value13, value14, value15, value16, value17, value18);
        }

        public byte setNumberOfStiffeners(int index)
        {
            return LogForwarder.SetNumberOfStiffeners(index);
        }

        /// <summary>
        /// Twenty-one values follow index, with bytes at positions 1, 2, 10, 16 and 21 among the
        /// floats; the compiler rejects a swap only where a float lands on a byte parameter, so two
        /// floats swapped by mistake go unnoticed.
        /// </summary>
        public byte setStiffener(int index, byte value1, byte value2, float value3, float value4, float value5, float value6, float value7, float value8, float value9, byte value10, float value11, float value12, float value13, float value14, float value15, byte value16, float value17, float value18, float value19, float value20, byte value21)
        {
            return LogForwarder.SetStiffener(index, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10, value11, value12, value13, value14, value15, value16, value17, value18, value19, value20, value21);
        }

        public byte setNumberOfLoadCombinations(int index)
        {
            return LogForwarder.SetNumberOfLoadCombinations(index);
        }

        /// <summary>
        /// The COM name setNumberOfCases maps to LogForwarder.SetCombinationLevel, so trace it
        /// under that name.
        /// </summary>
        public byte setNumberOfCases(short value1, byte value2)
        {
            return LogForwarder.SetCombinationLevel(value1, value2);
        }

        /// <summary>
        /// Six float and short pairs come back by reference, so values written by
        /// GetEnvelopedNodeDisplacements reach the caller, and the caller's incoming values are
        /// what the forwarder sees first.
        /// </summary>
        public byte getEnvelopedNodeDisplacements(int index, ref float value1, ref short value2, ref float value3, ref short value4, ref float value5, ref short value6, ref float value7, ref short value8, ref float value9, ref short value10, ref float value11, ref short value12)
        {
            return LogForwarder.GetEnvelopedNodeDisplacements(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref value7, ref value8, ref value9, ref value10, ref value11, ref value12);
        }

        /// <summary>
        /// Thirteen ref results for the given index come from LogForwarder.GetPlateDesign, and
        /// their order must mirror that method's signature exactly because most of them share a
        /// type.
        /// </summary>
        public byte getDesignPlate(int index, ref byte value1, ref float value2, ref float value3, ref float value4, ref float value5, ref short value6, ref byte value7, ref float value8, ref float value9, ref float value10, ref float value11, ref short value12, ref byte value13)
        {
            return LogForwarder.GetPlateDesign(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref value7, ref value8, ref value9, ref value10, ref value11, ref value12, ref value13);
        }

        /// <summary>
        /// getDesignStiffFlex maps to GetStiffenerFlexure, with seven ref results in the order the
        /// forwarder declares them.
        /// </summary>
        public byte getDesignStiffFlex(int index, ref float value1, ref float value2, ref short value3, ref float value4, ref float value5, ref float value6, ref byte value7)
        {
            return LogForwarder.GetStiffenerFlexure(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref value7);
        }

        /// <summary>
        /// getDesignStiffShear maps to GetStiffenerShear; its two short slots sit at positions 2
        /// and 8 among the floats, and the byte comes last.
        /// </summary>
        public byte getDesignStiffShear(int index, ref float value1, ref short value2, ref float value3, ref float value4, ref float value5, ref float value6, ref float value7, ref short value8, ref float value9, ref float value10, ref float value11, ref float value12, ref byte value13)
        {
            return LogForwarder.GetStiffenerShear(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref value7, ref value8, ref value9, ref value10, ref value11, ref value12, ref value13);
        }

        public byte getTorsionNeededStif(int index, ref float value1, ref float value2, ref short value3, ref float value4, ref float value5, ref float value6, ref float value7, ref byte value8, ref byte value9)
        {
            return LogForwarder.GetStiffenerTorsion(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref value7, ref value8, ref value9);
        }

        /// <summary>
        /// getSegmentResultsUsage maps to GetStiffenerTotals; six floats and two bytes travel back
        /// by reference.
        /// </summary>
        public byte getSegmentResultsUsage(int index, ref float value1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref byte value7, ref byte value8)
        {
            return LogForwarder.GetStiffenerTotals(index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6, ref value7, ref value8);
        }

        /// <summary>
        /// Text arrives by reference, so the string the caller holds afterwards is whatever
        /// LogForwarder.LoadResults leaves in it.
        /// </summary>
        public byte LoadResults(ref string text, int index)
        {
            return LogForwarder.LoadResults(ref text, index);
        }

        /// <summary>
        /// Both the string and the int are ref here, so WriteResults can hand back a changed text
        /// and an updated number in one call.
        /// </summary>
        public byte WriteResults(ref string text, ref int value)
        {
            return LogForwarder.WriteResults(ref text, ref value);
        }

        /// <summary>
        /// The first three values are inputs and only value4 and value5 are ref, so just those two
        /// carry the forwarder's results to the caller.
        /// </summary>
        public byte getCodeConcreteModulusParameters(float value1, float value2, byte value3, ref float value4, ref float value5)
        {
            return LogForwarder.GetConcreteModulusParameters(value1, value2, value3, ref value4, ref value5);
        }

        public byte setModelOptions(byte value1, byte value2)
        {
            return LogForwarder.SetModelOptions(value1, value2);
        }

        /// <summary>
        /// ComputeSpacing maps to LogForwarder.GetPlateShearSteel: mode and index go in, and four
        /// floats, a short and a byte come back by reference.
        /// </summary>
        public byte ComputeSpacing(byte mode, int index, ref float value1, ref float value2, ref float value3, ref float value4, ref short value5, ref byte value6)
        {
            return LogForwarder.GetPlateShearSteel(mode, index, ref value1, ref value2, ref value3, ref value4, ref value5, ref value6);
        }

        /// <summary>
        /// ComputeBars maps to GetPlateFlexureSteel with the same mode and index inputs and returns
        /// two floats, a short and a byte by reference.
        /// </summary>
        public byte ComputeBars(byte mode, int index, ref float value1, ref float value2, ref short value3, ref byte value4)
        {
            return LogForwarder.GetPlateFlexureSteel(mode, index, ref value1, ref value2, ref value3, ref value4);
        }

        /// <summary>
        /// ComputeLoads maps to GetCrackingRatios; index, the short and the byte are inputs, and
        /// value3 and value4 are the ref results.
        /// </summary>
        public byte ComputeLoads(int index, short value1, byte value2, ref float value3, ref float value4)
        {
            return LogForwarder.GetCrackingRatios(index, value1, value2, ref value3, ref value4);
        }

        /// <summary>
        /// ComputeMoments maps to SetCrackingRatios and has no ref parameters, so it only pushes
        /// values in and reports back through the byte.
        /// </summary>
        public byte ComputeMoments(int index, short value1, float value2, float value3)
        {
            return LogForwarder.SetCrackingRatios(index, value1, value2, value3);
        }

        /// <summary>
        /// The enum is int-backed with no explicit values, so its members number 0 through 8 in
        /// declaration order and inserting one shifts every later number.
        /// </summary>
        public enum CsaOption : int
        {
            Value0,
            Value1,
            Value2,
            Value3,
            Value4,
            Value5,
            Value6,
            Value7,
            Value8
        }

        /// <summary>
        /// ComVisible makes these members the COM contract. The DispId on each method fixes the
        /// number that late-bound callers dispatch on, so keep the numbers stable and unique when
        /// adding or reordering members.
        /// </summary>
        [global::System.Runtime.InteropServices.ComVisible(true)]
        public interface ICsaDesign
        {
            [global::System.Runtime.InteropServices.DispId(1)]
            byte RunDesign(bool flag, DesignInput input);

            [global::System.Runtime.InteropServices.DispId(2)]
            byte Initialize();

            [global::System.Runtime.InteropServices.DispId(3)]
            byte GetDesignStatus(ref byte state);

            [global::System.Runtime.InteropServices.DispId(4)]
            byte setEngineUnits(byte state);

            [global::System.Runtime.InteropServices.DispId(5)]
            byte setNumberOfNodes(int index);

            [global::System.Runtime.InteropServices.DispId(6)]
            byte setNumberOfPlates(int index);

            /// <summary>
            /// This parameter list must stay identical to the class method because callers pass the
            /// nineteen values to DispId 7 by position.
            /// </summary>
            [global::System.Runtime.InteropServices.DispId(7)]
            byte setPlate(int index, float value1, float value2, float value3, float value4, byte value5, float value6, float value7, float value8, float value9, float value10, float value11, byte value12, byte value13, byte value14, float value15, float value16, float value17, float value18);

            [global::System.Runtime.InteropServices.DispId(8)]
            byte setNumberOfStiffeners(int index);

            [global::System.Runtime.InteropServices.DispId(9)]
            byte setStiffener(int index, byte value1, byte value2, float value3, float value4, float value5, float value6, float value7, float value8, float value9, byte value10, float value11, float value12, float value13, float value14, float value15, byte value16, float value17, float value18, float value19, float value20, byte value21);

            [global::System.Runtime.InteropServices.DispId(10)]
            byte setNumberOfLoadCombinations(int index);

            [global::System.Runtime.InteropServices.DispId(11)]
            byte setNumberOfCases(short value1, byte value2);

            [global::System.Runtime.InteropServices.DispId(12)]
            byte getEnvelopedNodeDisplacements(int index, ref float value1, ref short value2, ref float value3, ref short value4, ref float value5, ref short value6, ref float value7, ref short value8, ref float value9, ref short value10, ref float value11, ref short value12);

            [global::System.Runtime.InteropServices.DispId(13)]
            byte getDesignPlate(int index, ref byte value1, ref float value2, ref float value3, ref float value4, ref float value5, ref short value6, ref byte value7, ref float value8, ref float value9, ref float value10, ref float value11, ref short value12, ref byte value13);

            [global::System.Runtime.InteropServices.DispId(14)]
            byte getDesignStiffFlex(int index, ref float value1, ref float value2, ref short value3, ref float value4, ref float value5, ref float value6, ref byte value7);

            [global::System.Runtime.InteropServices.DispId(15)]
            byte getDesignStiffShear(int index, ref float value1, ref short value2, ref float value3, ref float value4, ref float value5, ref float value6, ref float value7, ref short value8, ref float value9, ref float value10, ref float value11, ref float value12, ref byte value13);

            [global::System.Runtime.InteropServices.DispId(16)]
            byte getTorsionNeededStif(int index, ref float value1, ref float value2, ref short value3, ref float value4, ref float value5, ref float value6, ref float value7, ref byte value8, ref byte value9);

            [global::System.Runtime.InteropServices.DispId(17)]
            byte getSegmentResultsUsage(int index, ref float value1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref byte value7, ref byte value8);

            /// <summary>
            /// Strings cross the COM boundary as BSTRs by default, and with ref the marshaler
            /// copies the returned text back to the caller.
            /// </summary>
            [global::System.Runtime.InteropServices.DispId(18)]
            byte LoadResults(ref string text, int index);

            [global::System.Runtime.InteropServices.DispId(19)]
            byte WriteResults(ref string text, ref int value);

            [global::System.Runtime.InteropServices.DispId(20)]
            byte getCodeConcreteModulusParameters(float value1, float value2, byte value3, ref float value4, ref float value5);

            [global::System.Runtime.InteropServices.DispId(21)]
            byte setModelOptions(byte value1, byte value2);

            [global::System.Runtime.InteropServices.DispId(22)]
            byte ComputeSpacing(byte mode, int index, ref float value1, ref float value2, ref float value3, ref float value4, ref short value5, ref byte value6);

            [global::System.Runtime.InteropServices.DispId(23)]
            byte ComputeBars(byte mode, int index, ref float value1, ref float value2, ref short value3, ref byte value4);

            [global::System.Runtime.InteropServices.DispId(24)]
            byte ComputeLoads(int index, short value1, byte value2, ref float value3, ref float value4);

            [global::System.Runtime.InteropServices.DispId(25)]
            byte ComputeMoments(int index, short value1, float value2, float value3);
        }
    }
}
