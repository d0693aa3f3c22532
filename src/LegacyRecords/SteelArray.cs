/*
 * Typed archive list that holds Steel records, built on ArchiveObjectList.
 */
using Serialization;

namespace LegacyRecords
{
    internal sealed class SteelArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.Steel>
    {
    }
}
