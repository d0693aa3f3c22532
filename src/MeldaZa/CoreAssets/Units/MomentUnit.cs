/*
 * Names the moment units, from newton millimeters to foot kilopound-force, in metric,
 * gravitational and imperial forms, as a data contract enum with fixed values.
 */
namespace MeldaZa.CoreAssets.Units
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "MomentUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum MomentUnit
    {
        /// <summary>
        /// Value zero is newton millimeters, not newton meters, so code must not assume that the SI
        /// base unit is zero in every unit enum.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        NewtonMillimeter = 0,
        [System.Runtime.Serialization.EnumMember]
        NewtonMeter = 1,
        [System.Runtime.Serialization.EnumMember]
        KiloNewtonMeter = 2,
        [System.Runtime.Serialization.EnumMember]
        KilogramForceMeter = 3,
        [System.Runtime.Serialization.EnumMember]
        InchPoundForce = 4,
        [System.Runtime.Serialization.EnumMember]
        InchKiloPoundForce = 5,
        [System.Runtime.Serialization.EnumMember]
        FootPoundForce = 6,
        [System.Runtime.Serialization.EnumMember]
        FootKiloPoundForce = 7
    }
}
