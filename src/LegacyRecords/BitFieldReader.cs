using System;
using System.Reflection;

namespace MeldaZa.CoreAssets.Infrastructure.IO
{
    /// <summary>
    /// Places an int property on a range of bits: length bits from offset, bit 0 the lowest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class BitFieldAttribute : Attribute
    {
        public BitFieldAttribute(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; }

        public int Length { get; }
    }

    /// <summary>
    /// Unpacks a word of bit fields into the properties marked with <see cref="BitFieldAttribute"/>.
    /// </summary>
    internal static class BitFieldReader
    {
        public static T Create<T>(ulong bits) where T : new()
        {
            var result = new T();
            foreach (var property in typeof(T).GetProperties())
            {
                var field = property.GetCustomAttribute<BitFieldAttribute>();
                if (field == null)
                {
                    continue;
                }

                var mask = field.Length >= 64 ? ulong.MaxValue : (1UL << field.Length) - 1;
                property.SetValue(result, (int)((bits >> field.Offset) & mask));
            }

            return result;
        }
    }
}
