/*
 * Names the length units in metric and imperial forms, plus a combined foot-inch form and points,
 * as a serializable data contract enum with fixed values.
 */
namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Every member carries EnumMember, which a data contract serializer needs in order to write
    /// that value; an unmarked member cannot be serialized.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "LengthUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum LengthUnit
    {
        [System.Runtime.Serialization.EnumMember]
        Meter = 0,
        [System.Runtime.Serialization.EnumMember]
        Centimeter = 1,
        [System.Runtime.Serialization.EnumMember]
        Millimeter = 2,
        [System.Runtime.Serialization.EnumMember]
        Yard = 3,
        [System.Runtime.Serialization.EnumMember]
        Foot = 4,
        [System.Runtime.Serialization.EnumMember]
        Inch = 5,
        [System.Runtime.Serialization.EnumMember]
        FootInch = 6,
        [System.Runtime.Serialization.EnumMember]
        Point = 7
    }
}
