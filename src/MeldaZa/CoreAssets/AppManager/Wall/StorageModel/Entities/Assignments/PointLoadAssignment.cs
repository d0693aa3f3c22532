/*
 * Holds a concentrated load for one load case: three forces (Px, Py, Pz), three moments (Mx, My,
 * Mz) and an Ez value. It can be copied from another implementation or built from a legacy nodal
 * record. AreEqual compares two instances field by field.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    using System;
    using System.Runtime.Serialization;

    // Note: SP0009 ignored for auto-deserialization support
    [DataContract(Name = "PointLoadAssignment", Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class PointLoadAssignment : IPointLoadAssignment
    {
        public PointLoadAssignment(IPointLoadAssignment other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            this.LoadCase = other.LoadCase;
            this.Ez = other.Ez;
            this.Px = other.Px;
            this.Py = other.Py;
            this.Pz = other.Pz;
            this.Mx = other.Mx;
            this.My = other.My;
            this.Mz = other.Mz;
        }

        /// <summary>
        /// The legacy record names the Ez value Ec. The load case comes from the caller because the
        /// record does not carry one.
        /// </summary>
        internal PointLoadAssignment(string loadCase, LegacyRecords.Nodal other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            this.LoadCase = loadCase;
            this.Ez = other.Ec;
            this.Px = other.Px;
            this.Py = other.Py;
            this.Pz = other.Pz;
            this.Mx = other.Mx;
            this.My = other.My;
            this.Mz = other.Mz;
        }

        public PointLoadAssignment()
        {
        }

        /// <summary>
        /// Uses exact equality with no tolerance. A Px of 1.0 against 1.0000001 reports unequal,
        /// and a NaN in any field makes the result false. string.Equals treats two null load cases
        /// as equal.
        /// </summary>
        public bool AreEqual(PointLoadAssignment other)
        {
            return string.Equals(this.LoadCase, other.LoadCase) &&
                   this.Ez == other.Ez &&
                   this.Px == other.Px &&
                   this.Py == other.Py &&
                   this.Pz == other.Pz &&
                   this.Mx == other.Mx &&
                   this.My == other.My &&
                   this.Mz == other.Mz;
        }

        /// <summary>
        /// Order values fix the serialized sequence, so a new member needs a distinct Order to keep
        /// existing output stable.
        /// </summary>
        [DataMember(Order = 0, Name = "LoadCase")]
        public string LoadCase { get; set; }

        [DataMember(Order = 10, Name = "Ez")]
        public double Ez { get; set; }

        [DataMember(Order = 20, Name = "Px")]
        public double Px { get; set; }

        [DataMember(Order = 30, Name = "Py")]
        public double Py { get; set; }

        [DataMember(Order = 40, Name = "Pz")]
        public double Pz { get; set; }

        [DataMember(Order = 50, Name = "Mx")]
        public double Mx { get; set; }

        [DataMember(Order = 60, Name = "My")]
        public double My { get; set; }

        [DataMember(Order = 70, Name = "Mz")]
        public double Mz { get; set; }
    }
}
