using Serialization;

namespace LegacyRecords
{
    /// <summary>
    /// A file embedded in a legacy project (schemas 3 to 6): a count of bytes, then the bytes.
    /// </summary>
    internal sealed class BinaryFileRecord : ArchiveObjectBase
    {
        public byte[] Data { get; private set; } = new byte[0];

        public override void Load(ArchiveReader archive)
        {
            base.Load(archive);
            var count = (int)archive.ReadCount();
            archive.Read(out byte[] data, count);
            Data = data;
        }
    }
}
