/*
 * Sequential interop header: five ints, then fixed byte arrays of 35, 50 and 20 bytes, a checksum,
 * an identifier, a status, bounds and a token. The byte arrays end at offset 125, so three padding
 * bytes put Checksum at 128. Identifier and Status follow, and Bounds starts at 156.
 */
using System.Runtime.InteropServices;
using Interop.Structs;

namespace Native32
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct ProjectHeaderRecord
    {
        public int HeaderVersion;

        public int RecordCount;

        public int RecordSize;

        public int Flags;

        public int Reserved;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 35)]
        public byte[] Title;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public byte[] Description;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] Signature;

        public uint Checksum;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] Identifier;

        public int Status;

        public BoundsRecord Bounds;

        public LicenseToken Details;
    }
}
