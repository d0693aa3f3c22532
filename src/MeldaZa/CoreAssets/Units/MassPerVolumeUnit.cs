/*
 * Names the mass-per-volume units as a data contract enum; only kilograms per cubic meter is
 * listed.
 */
namespace MeldaZa.CoreAssets.Units
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "MassPerVolumeUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum MassPerVolumeUnit
    {
        [System.Runtime.Serialization.EnumMember]
        KilogramPerCubicMeter = 0
    }
}
