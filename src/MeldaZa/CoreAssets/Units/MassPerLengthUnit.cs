/*
 * Names the two mass-per-length units, one metric and one imperial, as a serializable data
 * contract enum.
 */
namespace MeldaZa.CoreAssets.Units
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "MassPerLengthUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum MassPerLengthUnit
    {
        [System.Runtime.Serialization.EnumMember]
        KilogramPerMeter = 0,
        [System.Runtime.Serialization.EnumMember]
        PoundPerLinearFoot = 1
    }
}
