/*
 * Declares the archived list type tagged "MAT_Grid_Line_Array" holding GridLine2 records.
 */
namespace LegacyRecords;

using Serialization;

[ArchiveClass("MAT_Grid_Line_Array")]
internal sealed class GridLineArray : ArchiveObjectList<GridLine2>
{
}
