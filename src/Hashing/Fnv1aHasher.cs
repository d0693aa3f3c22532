/*
 * Computes the 32-bit FNV-1a hash of a string, taking one UTF-16 char per step. Null gives 0 and
 * empty gives 2166136261.
 */
namespace Hashing
{
    internal sealed class Fnv1aHasher
    {
        internal static uint ComputeFnv1aHash(string value)
        {
            uint hash = default;
            if (value != null)
            {
                hash = 2166136261;
                for (int i = 0; i < value.Length; i++)
                {
                    // Multiplication wraps modulo 2^32 in the default unchecked context.
                    hash = ((((uint)value[i]) ^ hash) * 16777619);
                }
            }
            return hash;
        }
    }
}
