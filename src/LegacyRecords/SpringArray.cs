/*
 * Archive list of Spring records, registered under the name MAT_Spring_Array.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("MAT_Spring_Array")]
    internal sealed class SpringArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.Spring>
    {
    }
}
