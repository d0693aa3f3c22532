/*
 * Declares the archived list type tagged "WALL_LinearAreaLoad_Array" holding LinearAreaLoad2
 * records.
 */
namespace LegacyRecords;

using Serialization;

[ArchiveClass("WALL_LinearAreaLoad_Array")]
internal sealed class LinearAreaLoadArray : ArchiveObjectList<LinearAreaLoad2>
{
}
