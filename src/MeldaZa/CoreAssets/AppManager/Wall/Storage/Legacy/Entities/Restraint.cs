/*
 * Holds a labelled restraint of six byte values Dx, Dy, Dz, Rx, Ry and Rz, and restores it from an
 * archive stream with no version handling. Load lets the base class read first, then reads the six
 * bytes in declaration order and the label last.
 */
using Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities
{
    [ArchiveClass("WALL_Restraint")]
    internal sealed class Restraint : ArchiveObjectBase
    {
        private string _Label;
        private byte _Dx;
        private byte _Dy;
        private byte _Dz;
        private byte _Rx;
        private byte _Ry;
        private byte _Rz;

        /// <summary>
        /// The parameters map one to one onto the properties, in the same order Load reads the
        /// bytes.
        /// </summary>
        public Restraint(string label, byte dx, byte dy, byte dz, byte rx, byte ry, byte rz)
        {
            this.Label = label;
            this.Dx = dx;
            this.Dy = dy;
            this.Dz = dz;
            this.Rx = rx;
            this.Ry = ry;
            this.Rz = rz;
        }
        public Restraint()
        {
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public byte Dx
        {
            get { return _Dx; }
            set { _Dx = value; }
        }
        public byte Dy
        {
            get { return _Dy; }
            set { _Dy = value; }
        }
        public byte Dz
        {
            get { return _Dz; }
            set { _Dz = value; }
        }
        public byte Rx
        {
            get { return _Rx; }
            set { _Rx = value; }
        }
        public byte Ry
        {
            get { return _Ry; }
            set { _Ry = value; }
        }
        public byte Rz
        {
            get { return _Rz; }
            set { _Rz = value; }
        }
        /// <summary>
        /// The label comes after the six bytes, unlike in Spring and Nodal, which read it first.
        /// Changing this order misaligns every read that follows in the stream.
        /// </summary>
        public override void Load(ArchiveReader msg)
        {
            base.Load(msg);

            this.Dx = msg.ReadByteValue();
            this.Dy = msg.ReadByteValue();
            this.Dz = msg.ReadByteValue();
            this.Rx = msg.ReadByteValue();
            this.Ry = msg.ReadByteValue();
            this.Rz = msg.ReadByteValue();
            this.Label = msg.ReadString();
        }
    }
}
