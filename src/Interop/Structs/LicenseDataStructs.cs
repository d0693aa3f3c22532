using System.Runtime.InteropServices;

namespace cj
{
    /// <summary>
    /// Feature record filled by the licensing library; the size field is set before the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FeatureInfo
    {
        public int uus;
        public int uuv;
        public int uuw;
        public long uuy;
        public int uuz;
        public int uvt;
        public int uvz;
        public int uxj;
        public int uvq;
        public int uut;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string uvo;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string uvp;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string uwj;
    }

    /// <summary>
    /// Machine identity record of the licensing library.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LicenseToken
    {
        public uint uxn;
        public uint uxx;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1495)]
        public byte[] Data;
    }

    /// <summary>
    /// Trial usage record of the licensing library; the size field is set before the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TrialUsageData
    {
        public int uyb;
        public int uyh;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 150)]
        public byte[] Data;
    }

    /// <summary>
    /// Seat update record of the licensing library.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LockUpdateData
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 42)]
        public byte[] Data;
    }
}

namespace ed
{
    /// <summary>
    /// Server information read from the licensing library.
    /// </summary>
    public sealed class LicenseData
    {
        private readonly int major;
        private readonly int minor;
        private readonly int revision;

        internal LicenseData(Native32.ProjectHeaderRecord record)
        {
            major = record.HeaderVersion;
            minor = record.RecordCount;
            revision = record.RecordSize;
        }

        public int uyv() => major;

        public int uyx() => minor;

        public int uyy() => revision;
    }
}
