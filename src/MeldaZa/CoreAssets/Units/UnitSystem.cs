/*
 * Names the two unit systems as a data contract enum; US customary has value zero and SI metric
 * has value one.
 */
namespace MeldaZa.CoreAssets.Units
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "UnitSystem", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum UnitSystem
    {
        [System.Runtime.Serialization.EnumMember]
        USCustomary = 0,
        [System.Runtime.Serialization.EnumMember]
        SIMetric = 1
    }
}
