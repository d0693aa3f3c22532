/*
 * Holds a labelled set of four float cracking coefficients for a stiffener, namely Torsion, Iz, Iy
 * and Area, and restores it from an archive stream without any version handling.
 */
using Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities
{
    [ArchiveClass("WALL_StiffenerCracking")]
    internal sealed class StiffenerCrackingCoefficient : ArchiveObjectBase
    {
        private string _Label;
        private float _Torsion;
        private float _Iz;
        private float _Iy;
        private float _Area;

        public StiffenerCrackingCoefficient(string label, float torsion, float iz, float iy, float area)
        {
            this.Label = label;
            this.Torsion = torsion;
            this.Iz = iz;
            this.Iy = iy;
            this.Area = area;
        }
        public StiffenerCrackingCoefficient()
        {
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public float Torsion
        {
            get { return _Torsion; }
            set { _Torsion = value; }
        }
        public float Iz
        {
            get { return _Iz; }
            set { _Iz = value; }
        }
        public float Iy
        {
            get { return _Iy; }
            set { _Iy = value; }
        }
        public float Area
        {
            get { return _Area; }
            set { _Area = value; }
        }
        /// <summary>
        /// The stream stores the values in the reverse of the constructor's order (Area, Iy, Iz,
        /// Torsion), with the label last. Reading them in declaration order would swap Area with
        /// Torsion and Iy with Iz.
        /// </summary>
        public override void Load(ArchiveReader msg)
        {
            base.Load(msg);

            this.Area = msg.ReadSingle();
            this.Iy = msg.ReadSingle();
            this.Iz = msg.ReadSingle();
            this.Torsion = msg.ReadSingle();
            this.Label = msg.ReadString();
        }
    }
}
