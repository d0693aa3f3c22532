/*
 * Area units, metric then US customary, serialized by data contract under their member names.
 */
namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Serialized area unit; explicit numbers keep stored data stable.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "AreaUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum AreaUnit
    {
        [System.Runtime.Serialization.EnumMember]
        MillimeterSquared = 0,
        [System.Runtime.Serialization.EnumMember]
        CentimeterSquared = 1,
        [System.Runtime.Serialization.EnumMember]
        MeterSquared = 2,
        [System.Runtime.Serialization.EnumMember]
        InchSquared = 3,
        [System.Runtime.Serialization.EnumMember]
        FootSquared = 4,
        /// <summary>
        /// A member added here needs its own EnumMember attribute and a symbol entry in
        /// UnitSymbolProvider, or serializing it or asking for its symbol fails.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        YardSquared = 5
    }
}
