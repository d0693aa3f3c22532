/*
 * Lists the three cross sizes for linear supports; the contract Name is LinearRestraintCrossSize,
 * so serialized data carries that name rather than the enum's own.
 */
namespace MeldaZa.CoreAssets.Wall.Core.Core.Settings
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "https://vendor.example/schemas/xml/settings/wall/201807", Name = "LinearRestraintCrossSize")]
    public enum LinearSupportCrossSize
    {
        [System.Runtime.Serialization.EnumMember]
        Five = 0,
        [System.Runtime.Serialization.EnumMember]
        Seven = 1,
        [System.Runtime.Serialization.EnumMember]
        Nine = 2
    }
}
