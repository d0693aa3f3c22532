/*
 * Uses a sequential interop layout of nine 4-byte integer fields, so it marshals as 36 bytes with
 * no padding.
 */
using System.Runtime.InteropServices;

namespace Native32
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct BoundsRecord
    {
        public int Left;

        public int Top;

        public int Right;

        public int Bottom;

        public int Width;

        public int Height;

        public int OffsetX;

        public int OffsetY;

        public uint Options;
    }
}
