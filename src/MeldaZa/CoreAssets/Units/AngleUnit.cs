/*
 * Angle units for data-contract serialization, which stores each member by its name, so renaming a
 * member breaks reading saved data.
 */
namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Serialized angle unit.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "AngleUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum AngleUnit
    {
        [System.Runtime.Serialization.EnumMember]
        Degree = 0,
        [System.Runtime.Serialization.EnumMember]
        Radian = 1
    }
}
