using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines the shape type that is used in a building stage
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum ShapeType
    {
        /// <summary>
        /// Solid shape
        /// </summary>
        [EnumMember]
        Solid,

        /// <summary>
        /// Opening shape
        /// </summary>
        [EnumMember]
        Opening
    }
}
