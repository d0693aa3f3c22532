/*
 * Holds one uniform area load under a data contract: a load case name and the components Wx, Wy
 * and Wz. An instance can be created empty, copied from any IUniformAreaLoadAssignment, or
 * converted from a legacy SurfaceLoad record.
 */
using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    [DataContract(Name = "UniformAreaLoadAssignment", Namespace = "http://schemas.example/xml/Wall_10_0_0/")]
    public sealed class UniformAreaLoadAssignment : IUniformAreaLoadAssignment
    {
        public UniformAreaLoadAssignment(IUniformAreaLoadAssignment other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            LoadCase = other.LoadCase;
            Wx       = other.Wx;
            Wy       = other.Wy;
            Wz       = other.Wz;
        }
        public UniformAreaLoadAssignment()
        {

        }
        /// <summary>
        /// The legacy record carries no load case, so the caller supplies it. The record's Px, Py
        /// and Pz become Wx, Wy and Wz.
        /// </summary>
        internal UniformAreaLoadAssignment(string loadCase, LegacyRecords.SurfaceLoad other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            LoadCase = loadCase;
            Wx       = other.Px;
            Wy       = other.Py;
            Wz       = other.Pz;
        }


        /// <summary>
        /// The Order values 0, 10, 20 and 30 fix the element sequence in the serialized output.
        /// </summary>
        [DataMember(Order = 0, Name = "LoadCase")]
        public string LoadCase
        {
            get;

            set;
        }
        [DataMember(Order = 10, Name = "Wx")]
        public double Wx
        {
            get;

            set;
        }
        [DataMember(Order = 20, Name = "Wy")]
        public double Wy
        {
            get;

            set;
        }
        [DataMember(Order = 30, Name = "Wz")]
        public double Wz
        {
            get;

            set;
        }
    }
}
