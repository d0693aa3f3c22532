/*
 * Names the force-per-volume units, metric and imperial, as a serializable data contract enum with
 * fixed numeric values.
 */
namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// A data contract serializer writes each member by its name, so renaming a member breaks
    /// stored data even though its number stays.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ForcePerVolumeUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum ForcePerVolumeUnit
    {
        [System.Runtime.Serialization.EnumMember]
        NewtonPerCubicMeter = 0,
        [System.Runtime.Serialization.EnumMember]
        KiloNewtonPerCubicMeter = 1,
        [System.Runtime.Serialization.EnumMember]
        MegaNewtonPerCubicMeter = 2,
        [System.Runtime.Serialization.EnumMember]
        PoundForcePerCubicInch = 3,
        [System.Runtime.Serialization.EnumMember]
        PoundForcePerCubicFoot = 4,
        [System.Runtime.Serialization.EnumMember]
        KiloPoundForcePerCubicFoot = 5
    }
}
