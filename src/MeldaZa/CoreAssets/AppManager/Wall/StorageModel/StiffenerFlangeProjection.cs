using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// The different flange projections relative to the gridlines.
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum StiffenerFlangeProjection
    {
        /// <summary>
        /// Flange protrudes to the left of the grid lines.
        /// </summary>
        [EnumMember]
        ToTheLeft,
        /// <summary>
        /// Flange protrudes equally to both sides of the grid lines.
        /// </summary>
        [EnumMember]
        AtTheMiddle,
        /// <summary>
        /// Flange protrudes to the right of the grid lines.
        /// </summary>
        [EnumMember]
        ToTheRight
    }
}
