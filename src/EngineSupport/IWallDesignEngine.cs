/*
 * Drives a design engine through byte-returning calls that pass all data by position. Setter
 * methods push the unit mode, model options, counts, and per-index plate and stiffener values.
 * RunDesign runs the design against a DesignInput, which offers a message post and the analysis
 * solver. Getter methods take an index and fill the caller's ref variables with results.
 */
using App.Support;

namespace EngineSupport
{
    internal interface IWallDesignEngine
    {
        /// <summary>
        /// The status comes back both as the return byte and through the ref argument; as with any
        /// ref parameter, the caller must pass an assigned variable.
        /// </summary>
        byte GetDesignStatus(ref byte status);

        /// <summary>
        /// Six float values, each followed by its own short code; position pairs them, so value3
        /// belongs with code3.
        /// </summary>
        byte getEnvelopedNodeDisplacements(int index, ref float value1, ref short code1, ref float value2, ref short code2, ref float value3, ref short code3, ref float value4, ref short code4, ref float value5, ref short code5, ref float value6, ref short code6);

        /// <summary>
        /// After the status byte come two groups of four floats, each group closed by a short code
        /// and a byte flag.
        /// </summary>
        byte getDesignPlate(int index, ref byte status, ref float value1, ref float value2, ref float value3, ref float value4, ref short code1, ref byte flag1, ref float value5, ref float value6, ref float value7, ref float value8, ref short code2, ref byte flag2);

        byte getDesignStiffFlex(int index, ref float value1, ref float value2, ref short code, ref float value3, ref float value4, ref float value5, ref byte status);

        /// <summary>
        /// Unlike the other result getters, this one writes no short code: it fills six floats,
        /// then a status byte and a flag byte.
        /// </summary>
        byte getSegmentResultsUsage(int index, ref float value1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref byte status, ref byte flag);

        byte getDesignStiffShear(int index, ref float value1, ref short code1, ref float value2, ref float value3, ref float value4, ref float value5, ref float value6, ref short code2, ref float value7, ref float value8, ref float value9, ref float value10, ref byte status);

        byte getTorsionNeededStif(int index, ref float value1, ref float value2, ref short code, ref float value3, ref float value4, ref float value5, ref float value6, ref byte status, ref byte flag);

        /// <summary>
        /// The only getter without an index: two floats and a mode byte go in by value, and two
        /// results come back by ref.
        /// </summary>
        byte getCodeConcreteModulusParameters(float value1, float value2, byte mode, ref float result1, ref float result2);

        /// <summary>
        /// Reads the design results from the file named by the ref string; 0 is success.
        /// </summary>
        byte LoadResults(ref string message, int length);

        byte RunDesign(bool enabled, DesignInput input);

        /// <summary>
        /// Both arguments are ref, so the engine can overwrite the caller's version string and
        /// build number.
        /// </summary>
        byte WriteResults(ref string version, ref int build);

        byte setNumberOfCases(short flag, byte value);

        byte setModelOptions(byte option, byte value);

        byte setNumberOfNodes(int index);

        byte setNumberOfPlates(int index);

        byte setNumberOfStiffeners(int index);

        byte setNumberOfLoadCombinations(int index);

        /// <summary>
        /// Nineteen arguments follow the index, with floats and bytes interleaved; two swapped
        /// floats still compile, so check each argument against the parameter order.
        /// </summary>
        byte setPlate(int index, float value1, float value2, float value3, float value4, byte flag1, float value5, float value6, float value7, float value8, float value9, float value10, byte flag2, byte flag3, byte flag4, float value11, float value12, float value13, float value14);

        /// <summary>
        /// Twenty-two positional arguments. The same risk of silently swapping same-typed values
        /// applies here as in setPlate.
        /// </summary>
        byte setStiffener(int index, byte flag1, byte flag2, float value1, float value2, float value3, float value4, float value5, float value6, float value7, byte flag3, float value8, float value9, float value10, float value11, float value12, byte flag4, float value13, float value14, float value15, float value16, byte flag5);

        byte setEngineUnits(byte mode);
    }
}
