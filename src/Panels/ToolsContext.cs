namespace WallTools
{
    /// <summary>
    /// State the tools share.
    /// </summary>
    internal sealed class ToolsContext
    {
        /// <summary>
        /// Gets or sets whether errors in the left panel block the tools.
        /// </summary>
        public bool ToolsBlockedByErrorsInLeftPanel { get; set; }
    }
}
