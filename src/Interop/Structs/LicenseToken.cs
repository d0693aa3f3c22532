/*
 * Byte-packed native layout mixing unsigned integers, fixed ANSI text buffers and an embedded
 * BinaryTrailer, which is laid inline as its own 68 bytes. Under the default ANSI character set
 * the fields sum to 1503 bytes, so field order and every SizeConst must stay as declared.
 */
using System.Runtime.InteropServices;

namespace Interop.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LicenseToken
    {
        public uint Id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Title;

        public uint Revision;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Author;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Reviewer;

        public uint Created;
        public uint Modified;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Client;

        public uint Width;
        public uint Height;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 25)]
        public string Code;

        /// <summary>
        /// Trailer starts at offset 305, directly after the 25-byte Code buffer.
        /// </summary>
        public BinaryTrailer Trailer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Footer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1025)]
        public string Body;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 37)]
        public string Summary;

        public uint Checksum;
    }
}
