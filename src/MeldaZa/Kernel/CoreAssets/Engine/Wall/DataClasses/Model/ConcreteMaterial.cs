using System;
using MessagePack;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    /// <summary>
    /// Represents the wall or pier concrete material: compressive strength, Young's modulus,
    /// poisson's ratio, unit weight, and monolithic or precast construction.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    public sealed class ConcreteMaterial
    {
        /// <summary>
        /// The stored values are not checked, so a zero modulus or an out-of-range Poisson's ratio
        /// is kept as given.
        /// </summary>
        public ConcreteMaterial(Single compressiveStrength, Single youngModulus, Single poissonRatio, Single unitWeight, Boolean isPrecast)
        {
            this.CompressiveStrength = compressiveStrength;
            this.YoungModulus = youngModulus;
            this.PoissonRatio = poissonRatio;
            this.UnitWeight = unitWeight;
            this.IsPrecast = isPrecast;
        }

        /// <summary>
        /// Parameterless constructor for MessagePack deserialization.
        /// </summary>
        public ConcreteMaterial() { }

        /// <summary>
        /// Gets the compressive strength.
        /// </summary>
        /// <value>The compressive strength.</value>
        [Key(0)] public Single CompressiveStrength { get; set; }

        /// <summary>
        /// Gets the Young's modulus.
        /// </summary>
        /// <value>The Young's modulus.</value>
        [Key(1)] public Single YoungModulus { get; set; }

        /// <summary>
        /// Gets the Poisson's ratio.
        /// </summary>
        /// <value>The Poisson's ratio.</value>
        [Key(2)] public Single PoissonRatio { get; set; }

        /// <summary>
        /// Gets the unit weight.
        /// </summary>
        /// <value>The unit weight.</value>
        [Key(3)] public Single UnitWeight { get; set; }

        /// <summary>
        /// Gets a value indicating whether the concrete material of this object
        /// belongs to a monolithic or a precast pier or wall.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the concrete material belongs to a precast wall or pier; otherwise, <c>false</c> .
        /// </value>
        [Key(4)] public Boolean IsPrecast { get; set; }
    }
}
