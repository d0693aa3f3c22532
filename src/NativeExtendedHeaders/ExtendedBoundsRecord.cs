/*
 * Kind takes 4 bytes, so 4 padding bytes align Offset to 8. The record ends with Flags at 44 and
 * marshals as 48 bytes.
 */
using System.Runtime.InteropServices;

namespace NativeExtendedHeaders
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct ExtendedBoundsRecord
    {
        public int Kind;

        public long Offset;

        public long Length;

        public int Left;

        public int Top;

        public int Right;

        public int Bottom;

        public int Depth;

        public uint Flags;
    }
}
