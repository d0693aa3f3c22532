/*
 * Names the force units in metric, gravitational and imperial forms, as a data contract enum with
 * fixed values.
 */
namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// The contract Name is fixed here, so renaming the enum type keeps its serialized name.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ForceUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum ForceUnit
    {
        [System.Runtime.Serialization.EnumMember]
        Newton = 0,
        [System.Runtime.Serialization.EnumMember]
        KiloNewton = 1,
        [System.Runtime.Serialization.EnumMember]
        KilogramForce = 2,
        [System.Runtime.Serialization.EnumMember]
        PoundForce = 3,
        [System.Runtime.Serialization.EnumMember]
        KiloPoundForce = 4
    }
}
