/*
 * Archive list of Restraint records, registered under the name WALL_Restraint_Array.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("WALL_Restraint_Array")]
    internal sealed class RestraintArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.Restraint>
    {
    }
}
