using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines different run options for spWall.
    /// </summary>
    [DataContract(Name = "RunOption", Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum RunOption
    {
        /// <summary>
        /// Run option to do an analysis and design
        /// </summary>
        [EnumMember]
        AnalysisAndDesign,

        /// <summary>
        /// Run option to do a design only (requires that an analysis exists already).
        /// </summary>
        [EnumMember]
        Design
    }
}
