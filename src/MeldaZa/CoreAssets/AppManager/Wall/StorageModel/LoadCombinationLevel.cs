using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines the load combination level in spWall.
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum LoadCombinationLevel
    {
        /// <summary>
        /// Service load combination.
        /// </summary>
        [EnumMember]
        Service,

        /// <summary>
        /// Ultimate load combination.
        /// </summary>
        [EnumMember]
        Ultimate
    }
}
