/*
 * Shares its field prefix with ProjectHeaderRecord, so Checksum again sits at offset 128 and
 * Status ends at 156. Because ExtendedBoundsRecord holds longs and aligns to 8, four padding bytes
 * push Bounds to 160 instead of 156.
 */
using System.Runtime.InteropServices;
using Interop.Structs;

namespace NativeExtendedHeaders
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct ExtendedHeaderRecord
    {
        public int Version;

        public int RecordCount;

        public int RecordSize;

        public int Options;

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

        public ExtendedBoundsRecord Bounds;

        public LicenseToken Details;
    }
}
