/*
 * Packed 68-byte layout: 64 inline checksum bytes followed by a four-byte count, with no padding.
 */
using System.Runtime.InteropServices;

namespace Interop.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct BinaryTrailer
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] Checksum;

        public int Count;
    }
}
