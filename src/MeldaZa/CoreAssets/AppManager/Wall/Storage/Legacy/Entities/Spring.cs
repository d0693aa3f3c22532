/*
 * Holds a labelled spring with a scalar Value and six float components, Dx through Rz, and
 * restores it from an archive stream. After the base class reads its part, Load takes the label
 * first, then Value, then the six components in declaration order. There are no version branches,
 * so every stored spring must have this exact layout.
 */
using Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities
{
    [ArchiveClass("MAT_Spring")]
    internal sealed class Spring : ArchiveObjectBase
    {
        private string _Label;
        private float _Value;
        private float _Dx;
        private float _Dy;
        private float _Dz;
        private float _Rx;
        private float _Ry;
        private float _Rz;

        /// <summary>
        /// Builds a complete spring without a stream. The parameters follow the same order in which
        /// Load reads the archive.
        /// </summary>
        public Spring(string label, float value, float dx, float dy, float dz, float rx, float ry, float rz)
        {
            this.Label = label;
            this.Value = value;
            this.Dx = dx;
            this.Dy = dy;
            this.Dz = dz;
            this.Rx = rx;
            this.Ry = ry;
            this.Rz = rz;
        }
        public Spring()
        {
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public float Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        public float Dx
        {
            get { return _Dx; }
            set { _Dx = value; }
        }
        public float Dy
        {
            get { return _Dy; }
            set { _Dy = value; }
        }
        public float Dz
        {
            get { return _Dz; }
            set { _Dz = value; }
        }
        public float Rx
        {
            get { return _Rx; }
            set { _Rx = value; }
        }
        public float Ry
        {
            get { return _Ry; }
            set { _Ry = value; }
        }
        public float Rz
        {
            get { return _Rz; }
            set { _Rz = value; }
        }
        public override void Load(ArchiveReader msg)
        {
            base.Load(msg);

            // Label is read first here, before Value. Moving it later would shift Value into Dx
            // and push every later component one place down.
            this.Label = msg.ReadString();
            this.Value = msg.ReadSingle();
            this.Dx = msg.ReadSingle();
            this.Dy = msg.ReadSingle();
            this.Dz = msg.ReadSingle();
            this.Rx = msg.ReadSingle();
            this.Ry = msg.ReadSingle();
            this.Rz = msg.ReadSingle();
        }
    }
}
