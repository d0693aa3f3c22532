namespace PlateDesign
{
    using ValidationMetadata;

    /// <summary>
    /// Entity which represents load safety coefficients
    /// </summary>
    public sealed class LoadCombinationLimits
    {
        /// <summary> Gets or sets a load safety coefficent </summary>
        public ValueRange LoadCoffiecient { get; set; }
    }

    /// <summary>
    /// Entity which represents user defined load
    /// </summary>
    public sealed class LoadSet
    {
        /// <summary>
        /// Gets or sets the point load force
        /// </summary>
        public ValueRange PointLoadForce { get; set; }

        /// <summary>
        /// Gets or sets eccentricity
        /// of load
        /// </summary>
        public ValueRange PointLoadForceEccentricity { get; set; }

        /// <summary>
        /// Gets or sets the point load moment
        /// </summary>
        public ValueRange PointLoadMoment { get; set; }

        /// <summary>
        /// Gets or sets the line load force
        /// </summary>
        public ValueRange LinearLoadForce { get; set; }

        /// <summary>
        /// Gets or sets eccentricity
        /// of load
        /// </summary>
        public ValueRange LinearLoadForceEccentricity { get; set; }

        /// <summary>
        /// Gets or sets the uniform area load force
        /// </summary>
        public ValueRange UniformAreaLoadForce { get; set; }
    }
}
