namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Serialized unit of material density or unit weight.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "DensityAndUnitWeightUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum DensityAndUnitWeightUnit
    {
        [System.Runtime.Serialization.EnumMember]
        KilogramPerCubicMeter = 0,
        [System.Runtime.Serialization.EnumMember]
        PoundForcePerCubicFoot = 1
    }
}
