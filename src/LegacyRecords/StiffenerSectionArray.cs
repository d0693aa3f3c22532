/*
 * Names the archived list of stiffener section records, tagged WALL_StiffenerSection_Array.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("WALL_StiffenerSection_Array")]
    sealed class StiffenerSectionArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.StiffenerSection>
    {
    }
}
