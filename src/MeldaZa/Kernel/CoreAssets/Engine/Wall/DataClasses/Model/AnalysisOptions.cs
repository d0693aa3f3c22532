using MessagePack;
using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    /// <summary>
    /// Represents the options corresponding to the settings for:
    /// load factors, project information, soil information, and other configurations.
    /// </summary>
    [Serializable]
    [MessagePackObject]
    public sealed class AnalysisOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether self-weight is to be included in analysis load case A.
        /// </summary>
        /// <value>
        /// <c>true</c> if self-weight is to be included in analysis load case A; otherwise, <c>false</c>.
        /// </value>
        [Key(0)] public Boolean IncludeSelfWeightWithCaseA { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to analyze and design or to design only.
        /// </summary>
        /// <value><c>true</c> if design-only reqiured; otherwise, <c>false</c>.</value>
        [Key(1)] public Boolean DesignOnly { get; set; } = false;

    }
}
