/*
 * Packed 158-byte layout: an integer, two 65-character ANSI buffers, then six integers, Year
 * through Second, starting at offset 134.
 */
using System.Runtime.InteropServices;

namespace Interop.Structs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TrialUsageData
    {
        public int Id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string Start;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string End;

        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Minute;
        public int Second;
    }
}
