/*
 * Holds a labelled steel material with Es and YieldStrength, and reads it from an archive stream
 * as the label followed by the two floats, after the base class's own data.
 */
using Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities
{
    [ArchiveClass("MAT_Steel")]
    internal sealed class Steel : ArchiveObjectBase
    {
        private string _Label;
        private float _Es;
        private float _YieldStrength;

        /// <summary>
        /// The fy parameter fills YieldStrength. No range check is applied, so zero or negative
        /// values are kept.
        /// </summary>
        public Steel(string label, float es, float fy)
        {
            this.Label = label;
            this.Es = es;
            this.YieldStrength = fy;
        }
        public Steel()
        {
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public float Es
        {
            get { return _Es; }
            set { _Es = value; }
        }
        public float YieldStrength
        {
            get { return _YieldStrength; }
            set { _YieldStrength = value; }
        }
        public override void Load(ArchiveReader msg)
        {
            base.Load(msg);

            this.Label = msg.ReadString();
            this.Es = msg.ReadSingle();
            this.YieldStrength = msg.ReadSingle();
        }
    }
}
