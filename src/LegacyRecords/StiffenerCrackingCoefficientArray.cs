/*
 * Archive list of StiffenerCrackingCoefficient records, registered under the name
 * WALL_StiffenerCracking_Array.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("WALL_StiffenerCracking_Array")]
    internal sealed class StiffenerCrackingCoefficientArray : ArchiveObjectList<MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.StiffenerCrackingCoefficient>
    {
    }
}
