/*
 * Holds one surface load (label, load case and three components) and reads it from an archive;
 * SurfaceLoadArray is the list type for such loads.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("MAT_Surface")]
    sealed class SurfaceLoad : ArchiveObjectBase
    {
        private LoadCase loadCase;
        private string label;
        private float px;
        private float py;
        private float pz;
        public SurfaceLoad(LoadCase loadCase, string label, float px, float py, float pz)
        {
            LoadCase = loadCase;
            Label = label;
            Px = px;
            Py = py;
            Pz = pz;
        }
        /// <summary>
        /// Satisfies the new() constraint where this type is an archived array's element; fields
        /// stay default until Load.
        /// </summary>
        public SurfaceLoad()
        {
        }
        public LoadCase LoadCase
        {
            get { return loadCase; }
            set { loadCase = value; }
        }
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        public float Px
        {
            get { return px; }
            set { px = value; }
        }
        public float Py
        {
            get { return py; }
            set { py = value; }
        }
        public float Pz
        {
            get { return pz; }
            set { pz = value; }
        }

        public override void Load(ArchiveReader archive)
        {
            base.Load(archive);
            // The read order is label, load case, then Px, Py and Pz, which is not the
            // constructor's argument order.
            Label = archive.ReadString();
            // The Int32 is cast without checking, so an undefined value becomes an unnamed
            // LoadCase.
            LoadCase = (LoadCase)archive.ReadInt32();

            Px = archive.ReadSingle();
            Py = archive.ReadSingle();
            Pz = archive.ReadSingle();
        }
    }
    [ArchiveClass("MAT_Surface_Array")]
    sealed class SurfaceLoadArray : ArchiveObjectList<SurfaceLoad>
    {
    }
}
