using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines the different design codes supported in spWall
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum DesignCode
    {
        /// <summary>
        /// Undefiend type - never used inside spWall
        /// </summary>
        [EnumMember]
        UNDEFINED = -1,
        
        /// <summary>
        /// ACI 318-02
        /// </summary>
        [EnumMember]
        ACI02 = 0,

        /// <summary>
        /// CSA Standard A23.3
        /// </summary>
        [EnumMember]
        CSA94 = 1,

        /// <summary>
        /// ACI 318-05
        /// </summary>
        [EnumMember]
        ACI05 = 2,

        /// <summary>
        /// CSA Standard A23.3
        /// </summary>
        [EnumMember]
        CSA04 = 3,

        /// <summary>
        /// ACI 318-08
        /// </summary>
        [EnumMember]
        ACI08 = 4,

        /// <summary>
        /// ACI 318-11
        /// </summary>
        [EnumMember]
        ACI11 = 5,

        /// <summary>
        /// CSA Standard A23.3
        /// </summary>
        [EnumMember]
        CSA14 = 6,

        /// <summary>
        /// ACI 318-14
        /// </summary>
        [EnumMember]
        ACI14 = 7
    }
}
