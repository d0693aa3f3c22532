using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Enumeration of all Polygon Types
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum PolygonType
    {
        /// <summary>
        /// Polygon 
        /// </summary>
        [EnumMember]
        Polygon,

        /// <summary>
        /// Circle 
        /// </summary>
        [EnumMember]
        Circle,

        /// <summary>
        /// Rectangle 
        /// </summary>
        [EnumMember]
        Rectangle
    }
}
