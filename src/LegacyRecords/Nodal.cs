/*
 * Holds one nodal record of force and moment components, a label and a load case, and rebuilds it
 * from an archive stream. The parameterless constructor leaves every field at its default so that
 * Load can fill it. The full constructor sets every field directly. Load first lets the base class
 * read its own part of the stream, then reads this record's fields in a fixed order that differs
 * from the constructor's parameter order.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("MAT_Nodal")]
    internal sealed class Nodal : ArchiveObjectBase
    {
        private LoadCase _LoadCase;
        private string _Label;
        private float _Pz;
        private float _Mx;
        private float _My;
        private float _Px;
        private float _Py;
        private float _Mz;
        private float _Ec;

        public Nodal()
        {
        }
        public Nodal(LoadCase loadCase, string label, float px, float py, float pz, float mx, float my, float mz, float ec)
        {
            this.LoadCase = loadCase;
            this.Label = label;
            this.Pz = pz;
            this.Mx = mx;
            this.My = my;
            this.Px = px;
            this.Py = py;
            this.Mz = mz;
            this.Ec = ec;
        }

        public LoadCase LoadCase
        {
            get { return _LoadCase; }
            set { _LoadCase = value; }
        }
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public float Pz
        {
            get { return _Pz; }
            set { _Pz = value; }
        }
        public float Mx
        {
            get { return _Mx; }
            set { _Mx = value; }
        }
        public float My
        {
            get { return _My; }
            set { _My = value; }
        }
        public float Px
        {
            get { return _Px; }
            set { _Px = value; }
        }
        public float Py
        {
            get { return _Py; }
            set { _Py = value; }
        }
        public float Mz
        {
            get { return _Mz; }
            set { _Mz = value; }
        }
        public float Ec
        {
            get { return _Ec; }
            set { _Ec = value; }
        }

        /// <summary>
        /// Reads Label, LoadCase, then Mx, My, Mz, then Px, Py, Pz, then Ec. The sequence must
        /// match the stream exactly, because swapping any two reads shifts every later value into
        /// the wrong property.
        /// </summary>
        public override void Load(ArchiveReader msg)
        {
            base.Load(msg);

            this.Label = msg.ReadString();
            // The stored integer is cast straight to LoadCase with no range check here.
            this.LoadCase = (LoadCase)msg.ReadInt32();
            this.Mx = msg.ReadSingle();
            this.My = msg.ReadSingle();
            this.Mz = msg.ReadSingle();
            this.Px = msg.ReadSingle();
            this.Py = msg.ReadSingle();
            this.Pz = msg.ReadSingle();
            this.Ec = msg.ReadSingle();
        }
    }
}
