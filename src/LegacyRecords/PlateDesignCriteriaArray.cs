/*
 * Archive list of PlateDesignCriteria records, registered under the archive name
 * WALL_PlateDesignCriteria_Array.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("WALL_PlateDesignCriteria_Array")]
    internal sealed class PlateDesignCriteriaArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.PlateDesignCriteria>
    {
    }
}
