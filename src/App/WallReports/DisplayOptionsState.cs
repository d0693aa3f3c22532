namespace App.WallReports;

/// <summary>
/// Holds the display options used for report generation.
/// </summary>
public sealed class DisplayOptionsState
{
    /// <summary>
    /// Gets or sets the value indicating whether only an update is requested.
    /// </summary>
    /// <value>
    /// <see langword="true" /> if only an update is requested; otherwise, <see langword="false" />.
    /// </value>
    public bool UpdateOnly { get; set; }
}
