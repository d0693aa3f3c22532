/*
 * Top and bottom positions, marked for data contract serialization.
 */
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines the vertical locations available.
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum VerticalLocation
    {
        /// <summary>
        /// With no Value given, EnumMember makes the member name, Top or Bottom, the serialized
        /// text.
        /// </summary>
        [EnumMember]
        Top,
        [EnumMember]
        Bottom
    }
}
