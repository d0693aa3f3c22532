using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines the load case type.
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum LoadCaseType
    {
        /// <summary>
        /// Dead-Load load type.
        /// </summary>
        [EnumMember]
        Dead,

        /// <summary>
        /// Live-Load load type.
        /// </summary>
        [EnumMember]
        Live,

        /// <summary>
        /// Snow-Load load type.
        /// </summary>
        [EnumMember]
        Snow,

        /// <summary>
        /// Wind-Load load type.
        /// </summary>
        [EnumMember]
        Wind,

        /// <summary>
        /// Earthquake load type.
        /// </summary>
        [EnumMember]
        EQ,

        /// <summary>
        /// Soil-Load load type.
        /// </summary>
        [EnumMember, Obsolete]
        Soil,

        /// <summary>
        /// Others load type.
        /// </summary>
        [EnumMember]
        Others,
    }
}
