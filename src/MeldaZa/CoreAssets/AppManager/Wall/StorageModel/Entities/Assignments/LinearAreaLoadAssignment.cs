/*
 * Keeps a linear area load between a bottom and a top level in one serializable record. It carries
 * a load-case name plus, for each end, a Y value and Wx, Wy and Wz values. Instances come from a
 * legacy record with the load case supplied separately, as a field-by-field copy of another
 * implementation, or empty through the parameterless constructor.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments
{
    using System;
    using System.Runtime.Serialization;

    // Note: SP0009 ignored for auto-deserialization support
    [DataContract(Name = "LinearAreaLoadAssignment", Namespace = "http://wall-schemas.example/schemas/xml/Wall_10_0_0/")]
    public sealed class LinearAreaLoadAssignment : ILinearAreaLoadAssignment
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinearAreaLoadAssignment" /> class.
        /// </summary>
        /// <remarks>
        /// Provided for deserialization purposes.
        /// </remarks>
        public LinearAreaLoadAssignment()
        {
        }

        /// <summary>
        /// Legacy fields ending in 1 go to the Bottom properties and those ending in 2 go to the
        /// Top properties. Swapping them would flip the load over the height.
        /// </summary>
        internal LinearAreaLoadAssignment(string loadCae, LegacyRecords.LinearAreaLoad2 other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // The legacy record holds no load case, so the caller's string is stored as given,
            // including null.
            this.LoadCase = loadCae;
            this.BottomY = other.Y1;
            this.BottomWx = other.Wx1;
            this.BottomWy = other.Wy1;
            this.BottomWz = other.Wz1;
            this.TopY = other.Y2;
            this.TopWx = other.Wx2;
            this.TopWy = other.Wy2;
            this.TopWz = other.Wz2;
        }

        /// <summary>
        /// Copies every value from any implementation. Strings are immutable, so sharing LoadCase
        /// is harmless.
        /// </summary>
        public LinearAreaLoadAssignment(ILinearAreaLoadAssignment other)
        {
            this.LoadCase = other.LoadCase;
            this.TopY = other.TopY;
            this.TopWx = other.TopWx;
            this.TopWy = other.TopWy;
            this.TopWz = other.TopWz;
            this.BottomY = other.BottomY;
            this.BottomWx = other.BottomWx;
            this.BottomWy = other.BottomWy;
            this.BottomWz = other.BottomWz;
        }

        /// <summary>
        /// Order fixes the element sequence in the serialized output: LoadCase first, then the Top
        /// values, then the Bottom values. Name keeps element names stable if properties are
        /// renamed.
        /// </summary>
        [DataMember(Order = 0, Name = "LoadCase")]
        public string LoadCase { get; set; }

        [DataMember(Order = 10, Name = "TopY")]
        public double TopY { get; set; }

        [DataMember(Order = 20, Name = "TopWx")]
        public double TopWx { get; set; }

        [DataMember(Order = 30, Name = "TopWy")]
        public double TopWy { get; set; }

        [DataMember(Order = 40, Name = "TopWz")]
        public double TopWz { get; set; }

        [DataMember(Order = 50, Name = "BottomY")]
        public double BottomY { get; set; }

        [DataMember(Order = 70, Name = "BottomWx")]
        public double BottomWx { get; set; }

        [DataMember(Order = 80, Name = "BottomWy")]
        public double BottomWy { get; set; }

        [DataMember(Order = 90, Name = "BottomWz")]
        public double BottomWz { get; set; }
    }
}
