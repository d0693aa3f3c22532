/*
 * Archive list of StiffenerDesignCriteria records, registered under the archive name
 * WALL_StiffenerDesignCriteria_Array.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("WALL_StiffenerDesignCriteria_Array")]
    internal sealed class StiffenerDesignCriteriaArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.StiffenerDesignCriteria>
    {
    }
}
