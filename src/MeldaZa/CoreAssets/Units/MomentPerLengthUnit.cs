/*
 * Names the units for moment per length in metric and imperial forms, as a serializable data
 * contract enum with fixed values.
 */
namespace MeldaZa.CoreAssets.Units
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "MomentPerLengthUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum MomentPerLengthUnit
    {
        [System.Runtime.Serialization.EnumMember]
        NewtonMeterPerMeter = 0,
        /// <summary>
        /// The plain force names sit among these units, each right after its matching per-length
        /// form, because a moment per length has the dimension of a force.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Newton = 1,
        [System.Runtime.Serialization.EnumMember]
        KiloNewtonMeterPerMeter = 2,
        [System.Runtime.Serialization.EnumMember]
        KiloNewton = 3,
        [System.Runtime.Serialization.EnumMember]
        InchPoundForcePerInch = 4,
        [System.Runtime.Serialization.EnumMember]
        PoundForce = 5,
        [System.Runtime.Serialization.EnumMember]
        FootKiloPoundForcePerFoot = 6,
        [System.Runtime.Serialization.EnumMember]
        KiloPoundForce = 7
    }
}
