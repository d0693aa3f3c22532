namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Serialized unit of the second moment of area.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "AreaMomentOfInertiaUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum AreaMomentOfInertiaUnit
    {
        [System.Runtime.Serialization.EnumMember]
        MilimetersDoubleSquared = 0,
        [System.Runtime.Serialization.EnumMember]
        InchesDoubleSquared = 1
    }
}
