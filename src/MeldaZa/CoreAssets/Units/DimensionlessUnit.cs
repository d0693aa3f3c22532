namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Serialized unit of a ratio: a plain value, percent or per mille.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "DimensionlessUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum DimensionlessUnit
    {
        [System.Runtime.Serialization.EnumMember]
        ConstantValue = 0,
        [System.Runtime.Serialization.EnumMember]
        Percent = 1,
        [System.Runtime.Serialization.EnumMember]
        PerMille = 2
    }
}
