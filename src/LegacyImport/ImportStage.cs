/*
 * Four import stages, numbered 0 to 3, Pending through Done.
 */
namespace LegacyImport
{
    internal enum ImportStage
    {
        Pending = 0,
        Reading = 1,
        Converting = 2,
        Done = 3,
    }
}
