/*
 * Names the units for moment per radian of rotation in metric and imperial forms, as a
 * serializable data contract enum with fixed values.
 */
namespace MeldaZa.CoreAssets.Units
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "MomentPerAngleUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum MomentPerAngleUnit
    {
        [System.Runtime.Serialization.EnumMember]
        KiloNewtonMeterPerRadian = 0,
        [System.Runtime.Serialization.EnumMember]
        MegaNewtonMeterPerRadian = 1,
        [System.Runtime.Serialization.EnumMember]
        FootKiloPoundForcePerRadian = 2,
        [System.Runtime.Serialization.EnumMember]
        InchPoundForcePerRadian = 3
    }
}
