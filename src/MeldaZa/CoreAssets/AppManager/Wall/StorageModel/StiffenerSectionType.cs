using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Types of stiffener section member.
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum StiffenerSectionType
    {
        /// <summary>
        /// Rectangular stiffener section member.
        /// </summary>
        [EnumMember]
        Rectangle,

        /// <summary>
        /// Round stiffener section member.
        /// </summary>
        [EnumMember]
        Round
    }
}
