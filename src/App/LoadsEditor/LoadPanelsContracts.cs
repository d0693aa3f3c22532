namespace EditorSupport
{
    /// <summary>
    /// The load editors' panels (point, line, uniform area and linear area loads) as the loads
    /// panel switches between them.
    /// </summary>
    internal interface ILinearLoadsViewModel
    {
        /// <summary>
        /// Detaches the panel's editor while the panel is hidden.
        /// </summary>
        void Reset();

        /// <summary>
        /// Creates the panel's view if needed and attaches its editor to the current selection.
        /// </summary>
        void SetDataContext();
    }
}
