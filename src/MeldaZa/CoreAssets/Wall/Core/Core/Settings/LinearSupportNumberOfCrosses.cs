/*
 * Lists the allowed numbers of crosses for a linear support, none, two or four, serialized under
 * the contract name LinearRestraintNumberOfCrosses.
 */
namespace MeldaZa.CoreAssets.Wall.Core.Core.Settings
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "https://vendor.example/schemas/xml/settings/wall/201807", Name = "LinearRestraintNumberOfCrosses")]
    public enum LinearSupportNumberOfCrosses
    {
        [System.Runtime.Serialization.EnumMember]
        None = 0,
        [System.Runtime.Serialization.EnumMember]
        Two = 1,
        [System.Runtime.Serialization.EnumMember]
        Four = 2
    }
}
