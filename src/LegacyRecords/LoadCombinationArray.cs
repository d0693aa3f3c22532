/*
 * Declares the archived list type tagged "MAT_Combo_Array" holding LoadCombination records.
 */
namespace LegacyRecords;

using Serialization;

[ArchiveClass("MAT_Combo_Array")]
internal sealed class LoadCombinationArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.LoadCombination>
{
}
