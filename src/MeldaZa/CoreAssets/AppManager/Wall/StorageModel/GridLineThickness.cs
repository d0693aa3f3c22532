using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// The line thickness type of grid line.
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum GridLineThickness
    {
        /// <summary>
        /// Thin grid line.
        /// </summary>
        [EnumMember]
        Thin,

        /// <summary>
        /// Normal grid line.
        /// </summary>
        [EnumMember]
        Normal,

        /// <summary>
        /// Thick grid line.
        /// </summary>
        [EnumMember]
        Thick
    }
}
