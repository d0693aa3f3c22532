/*
 * Names the stored value kinds: short, long and float.
 */
namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
    enum MatsValueType
    {
        MatsShort,
        MatsLong,
        MatsFloat
    }
}
