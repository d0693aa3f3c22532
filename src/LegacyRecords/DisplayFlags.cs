using MeldaZa.CoreAssets.Infrastructure.IO;

namespace LegacyRecords
{
    /// <summary>
    /// The project bit fields of a legacy file header: unit system (bit 0), self-weight in case A
    /// (bit 1) and design code (bits 2 to 5).
    /// </summary>
    internal sealed class DisplayFlags
    {
        [BitField(0, 1)]
        public int Unit { get; set; }

        [BitField(1, 1)]
        public int Self { get; set; }

        [BitField(2, 4)]
        public int Code { get; set; }
    }
}
