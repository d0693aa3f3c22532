namespace EditorSupport
{
    /// <summary>
    /// Stores command line options of the application.
    /// </summary>
    internal sealed class CommandlineOptions
    {
        #region Properties

        /// <summary>
        /// Gets or sets whether application is run via command line.
        /// </summary>
        public bool IsCommandline { get; set; }
        #endregion
    }
}
