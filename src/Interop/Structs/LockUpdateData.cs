/*
 * Packed 42-byte layout: three unsigned integers, then a 30-byte inline payload array.
 */
using System.Runtime.InteropServices;

namespace Interop.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LockUpdateData
    {
        public uint Version;
        public uint Flags;
        public uint Length;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public byte[] Payload;
    }
}
