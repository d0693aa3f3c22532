using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// The line type of grid line.
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum GridLineType
    {

        /// <summary>
        /// Dashed grid line.
        /// </summary>
        [EnumMember]
        Dashed,

        /// <summary>
        /// Solid grid line.
        /// </summary>
        [EnumMember]
        Solid
    }
}
