/*
 * Declares the archived list type tagged "MAT_Thickness_Array" holding MatThickness records.
 */
namespace LegacyRecords;

using Serialization;

[ArchiveClass("MAT_Thickness_Array")]
internal sealed class MatThicknessArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.MatThickness>
{
}
