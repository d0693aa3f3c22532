namespace LegacyRecords;

using Serialization;

/**
 * An individual X,Y grid lines
 */
[ArchiveClass("MAT_Grid_Line")]
internal sealed class GridLine2 : ArchiveObjectBase
{
    /**
     * Coordinate of the grid line.  For XGrdLine (X direction grid lines), it 
     * will store the ypos value of the line, and for a YGridLine (Y direction 
     * grid lines), it will store the xpos value of the line.
     */
    public float Coord { get; set; }

    /// <summary>
    /// Reads the base record, then the single coordinate.
    /// </summary>
    public override void Load(ArchiveReader br)
    {
        base.Load(br);
        Coord = br.ReadSingle();
    }
}
