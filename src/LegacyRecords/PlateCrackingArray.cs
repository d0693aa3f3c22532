/*
 * Archive list of PlateCracking records, registered under the name WALL_PlateCracking_Array.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("WALL_PlateCracking_Array")]
    internal sealed class PlateCrackingArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.PlateCracking>
    {
    }
}
