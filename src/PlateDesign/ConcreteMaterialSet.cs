namespace PlateDesign
{
    using ValidationMetadata;

    /// <summary>
    /// Entity which represents concrete with property
    /// </summary>
    public sealed class ConcreteMaterialSet
    {
        /// <summary>
        /// Concrete compressive strength; units are Force / Length ^ 2
        /// </summary>
        public ValueRange CompressiveStrength { get; set; }

        /// <summary>
        /// Concrete density and unit weight.
        /// </summary>
        public ValueRange DensityAndUnitWeight { get; set; }

        /// <summary>
        /// Gets or sets the poisson ratio; unitless
        /// </summary>
        public ValueRange PoissonRatio { get; set; }

        /// <summary>
        /// Gets or sets the youngs modulus; units are Force / Length ^ 2
        /// </summary>
        public ValueRange YoungModulus { get; set; }
    }
}
