/*
 * Holds one uniform line load (label, load case, three components and Ec) and reads it from an
 * archive; UniformLineLoadArray is the list type for such loads.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("WALL_UniformLineLoad")]
    sealed class UniformLineLoad : ArchiveObjectBase
    {
        private string label;
        private float wx;
        private float wy;
        private float wz;
        private float ec;
        private LoadCase loadCase;
        public UniformLineLoad(LoadCase loadCase, string label, float wx, float wy, float wz, float ec)
        {
            Label = label;
            Wx = wx;
            Wy = wy;
            Wz = wz;
            Ec = ec;
            LoadCase = loadCase;
        }
        /// <summary>
        /// Satisfies the new() constraint when this type is loaded as an archived array's element;
        /// every field stays at its default until Load runs.
        /// </summary>
        public UniformLineLoad()
        {
        }
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        public float Wx
        {
            get { return wx; }
            set { wx = value; }
        }
        public float Wy
        {
            get { return wy; }
            set { wy = value; }
        }
        public float Wz
        {
            get { return wz; }
            set { wz = value; }
        }
        public float Ec
        {
            get { return ec; }
            set { ec = value; }
        }
        public LoadCase LoadCase
        {
            get { return loadCase; }
            set { loadCase = value; }
        }

        public override void Load(ArchiveReader archive)
        {
            base.Load(archive);
            // Ec comes first in the stream, before the label, even though it is the constructor's
            // last argument; moving this read would shift every later one.
            Ec = archive.ReadSingle();
            Label = archive.ReadString();
            // Any stored integer is accepted as a LoadCase, whether it is a defined value or not.
            LoadCase = (LoadCase)archive.ReadInt32();

            Wx = archive.ReadSingle();
            Wy = archive.ReadSingle();
            Wz = archive.ReadSingle();
        }


    }
    [ArchiveClass("WALL_UniformLineLoad_array")]
    sealed class UniformLineLoadArray : ArchiveObjectList<UniformLineLoad>
    {
    }
}
