namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// How a <see cref="BaseGridControl"/> sizes its columns.
    /// </summary>
    public enum ColumnsSizeMode
    {
        /// <summary>Columns keep the widths they have.</summary>
        None,

        /// <summary>Columns keep the widest width each has had.</summary>
        MaintainMaxSize,

        /// <summary>Columns are sized to their content.</summary>
        AdjustAutomatically,
    }
}
