/*
 * Declares the archived list type tagged "MAT_Grid_Element_Array" holding GridElement records.
 */
namespace LegacyRecords;

using Serialization;

[ArchiveClass("MAT_Grid_Element_Array")]
internal sealed class GridElementArray : ArchiveObjectList<GridElement>
{
}
