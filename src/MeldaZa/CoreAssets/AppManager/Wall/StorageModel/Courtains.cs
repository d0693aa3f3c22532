/*
 * Curtain counts whose integer values equal the count itself.
 */
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Number of courts
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum Courtains
    {
        /// <summary>
        /// No member has value zero, so a default-initialised value matches neither name.
        /// </summary>
        [EnumMember]
        One = 1,
        [EnumMember]
        Two = 2
    }
}
