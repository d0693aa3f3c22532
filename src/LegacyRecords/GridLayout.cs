namespace LegacyRecords;

using Serialization;

/// <summary>
/// Archive tag for the grid definition record.
/// </summary>
[ArchiveClass("MAT_Grid")]
internal sealed class GridLayout : ArchiveObjectBase
{
    /**
     * Two-dimensional dynamic array that holds the grid definition of the
     * project.
     */
    public GridElementArray Elements { get; } = new GridElementArray();

    /**
     * Number of rows in the grid.
     */
    public int Rows { get; set; }

    /**
     * Number of columns in the grid.
     */
    public int Columns { get; set; }

    /**
     * Dynamic array that holds the X grid lines of the grid.
     */
    public GridLineArray XGridLines { get; } = new GridLineArray();

    /**
     * Dynamic array that holds the Y grid lines of the grid.
     */
    public GridLineArray YGridLines { get; } = new GridLineArray();

    /// <summary>
    /// Order is elements, column count, row count, then X lines and Y lines; columns come before
    /// rows in the file.
    /// </summary>
    public override void Load(ArchiveReader br)
    {
        base.Load(br);

        Elements.Load(br);

        Columns = br.ReadInt32();
        Rows = br.ReadInt32();

        XGridLines.Load(br);
        YGridLines.Load(br);
    }
}
