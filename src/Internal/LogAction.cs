/*
 * Outcomes of a sink's Write: Written (0), Skipped (1), None (2).
 */
namespace Internal
{
    public enum LogAction
    {
        Written = 0,
        Skipped = 1,
        None = 2,
    }
}
