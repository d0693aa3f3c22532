/*
 * Declares the archived list type tagged "MAT_Concrete_Array" holding Concrete records.
 */
namespace LegacyRecords;

using Serialization;

[ArchiveClass("MAT_Concrete_Array")]
internal sealed class ConcreteArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.Concrete>
{
}
