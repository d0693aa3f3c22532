/*
 * Names the two camera projections, isometric and perspective, as a serializable data contract
 * enum with fixed values.
 */
namespace MeldaZa.CoreAssets.Wall.Core.Core.Settings
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://vendor.example/schemas/xml/library/Wall_10_0_0/", Name = "WallCameraType")]
    public enum WallCameraType
    {
        [System.Runtime.Serialization.EnumMember]
        Isometric = 0,
        [System.Runtime.Serialization.EnumMember]
        Perspective = 1
    }
}
