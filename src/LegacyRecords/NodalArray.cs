/*
 * Archive list of Nodal records, registered under the name MAT_Nodal_Array.
 */
using Serialization;

namespace LegacyRecords
{
    [ArchiveClass("MAT_Nodal_Array")]
    internal sealed class NodalArray : ArchiveObjectList<Nodal>
    {
    }
}
