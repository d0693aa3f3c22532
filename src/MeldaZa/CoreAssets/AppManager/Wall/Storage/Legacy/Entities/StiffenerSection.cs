/*
 * Holds the label, two integer codes and six cross-section dimensions of one stiffener section,
 * and fills them from an archive record tagged WALL_StiffenerSection. Values can be set through
 * the constructor or the properties, or read by Load. Load consumes the record's fields in one
 * fixed order after the base data.
 */
using System;
using Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities
{
    [ArchiveClass("WALL_StiffenerSection")]
    sealed class StiffenerSection : ArchiveObjectBase
    {
        private string label;
        private int type;
        private int projection;
        private float webWidth;
        private float webHeight;
        private float leftFlangeWidth;
        private float rightFlangeWidth;
        private float leftFlangeThickness;
        private float rightFlangeThickness;

        public StiffenerSection(string label, int type, int projection, float webWidth, float webHeight, float leftFlangeWidth, float rightFlangeWidth, float leftFlangeThickness, float rightFlangeThickness)
        {
            Label = label;
            Type = type;
            Projection = projection;
            WebWidth = webWidth;
            WebHeight = webHeight;
            LeftFlangeWidth = leftFlangeWidth;
            RightFlangeWidth = rightFlangeWidth;
            LeftFlangeThickness = leftFlangeThickness;
            RightFlangeThickness = rightFlangeThickness;
        }

        /// <summary>
        /// Creates a section with a null label, zero codes and zero dimensions, to be filled by
        /// Load.
        /// </summary>
        public StiffenerSection()
        {
        }
        public string Label
        {
            get { return label; }
            set { label = value; }
        }
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        public int Projection
        {
            get { return projection; }
            set { projection = value; }
        }
        public float WebWidth
        {
            get { return webWidth; }
            set { webWidth = value; }
        }
        public float WebHeight
        {
            get { return webHeight; }
            set { webHeight = value; }
        }
        public float LeftFlangeWidth
        {
            get { return leftFlangeWidth; }
            set { leftFlangeWidth = value; }
        }
        public float RightFlangeWidth
        {
            get { return rightFlangeWidth; }
            set { rightFlangeWidth = value; }
        }
        public float LeftFlangeThickness
        {
            get { return leftFlangeThickness; }
            set { leftFlangeThickness = value; }
        }
        public float RightFlangeThickness
        {
            get { return rightFlangeThickness; }
            set { rightFlangeThickness = value; }
        }

        public override void Load(ArchiveReader archive)
        {
            base.Load(archive);
            // The six dimensions are read as web width, web height, both flange thicknesses, then
            // both flange widths. Thicknesses come before widths, the reverse of the constructor,
            // and reordering these reads would swap the stored values.
            WebWidth = archive.ReadSingle();
            WebHeight = archive.ReadSingle();
            LeftFlangeThickness = archive.ReadSingle();
            RightFlangeThickness = archive.ReadSingle();
            LeftFlangeWidth = archive.ReadSingle();
            RightFlangeWidth = archive.ReadSingle();

            // Projection comes before Type and the label is read last; both integers are stored as
            // read, with no range check.
            Projection = archive.ReadInt32();
            Type = archive.ReadInt32();

            Label = archive.ReadString();
        }
    }
}
