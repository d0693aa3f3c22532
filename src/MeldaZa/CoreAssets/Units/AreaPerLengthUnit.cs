/*
 * Units of reinforcement area per length, serialized by data contract under their member names.
 */
namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Serialized unit of reinforcement area per length.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "AreaPerLengthUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum AreaPerLengthUnit
    {
        [System.Runtime.Serialization.EnumMember]
        MillimeterSquaredPerMeter = 0,
        [System.Runtime.Serialization.EnumMember]
        CentimeterSquaredPerMeter = 1,
        [System.Runtime.Serialization.EnumMember]
        InchSquaredPerFoot = 2,
        /// <summary>
        /// InchSquaredPerInch is per inch, not per foot: 1 in²/ft equals 1/12 in²/in.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        InchSquaredPerInch = 3
    }
}
