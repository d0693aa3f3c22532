/*
 * Holds one uniform line load under a data contract: a nullable load case name, an eccentricity
 * and the components Wx, Wy and Wz. An instance can be created empty, copied from any
 * IUniformLineLoadAssignment, or converted from a legacy UniformLineLoad record.
 */
#nullable enable

using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    [DataContract(Name = "UniformLineLoadAssignment", Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
    public sealed class UniformLineLoadAssignment : IUniformLineLoadAssignment
    {
        /// <summary>
        /// The caller supplies the load case, since the legacy record has none. The record's Ec
        /// becomes Eccentricity, and Wx, Wy and Wz map across by name.
        /// </summary>
        internal UniformLineLoadAssignment(string loadCase, LegacyRecords.UniformLineLoad other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            LoadCase     = loadCase;
            Eccentricity = other.Ec;
            Wx           = other.Wx;
            Wy           = other.Wy;
            Wz           = other.Wz;
        }

        public UniformLineLoadAssignment(IUniformLineLoadAssignment other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            LoadCase     = other.LoadCase;
            Eccentricity = other.Eccentricity;
            Wx           = other.Wx;
            Wy           = other.Wy;
            Wz           = other.Wz;
        }
        public UniformLineLoadAssignment()
        {

        }
        /// <summary>
        /// Nullable because the parameterless constructor, used when deserializing, leaves it
        /// unset.
        /// </summary>
        [DataMember(Name = "LoadCase", Order = 0)]
        public string? LoadCase
        {
            get;

            set;
        }

        /// <summary>
        /// The serialized element name differs from the property name, and stored data uses it as
        /// written. Changing it would change which element is read.
        /// </summary>
        [DataMember(Name = "Eccentricy", Order = 10)]
        public double Eccentricity
        {
            get;

            set;
        }

        [DataMember(Name = "Wx", Order = 20)]
        public double Wx
        {
            get;

            set;
        }

        [DataMember(Name = "Wy", Order = 30)]
        public double Wy
        {
            get;

            set;
        }

        [DataMember(Name = "Wz", Order = 40)]
        public double Wz
        {
            get;

            set;
        }
    }
}
