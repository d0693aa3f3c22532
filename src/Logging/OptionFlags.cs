/*
 * Bit flags that combine, so Visible and Locked together make 5.
 */
namespace Logging
{
    [System.Flags]
    internal enum OptionFlags
    {
        None = 0,
        Visible = 1,
        Enabled = 2,
        Locked = 4,
        Hidden = 8
    }
}
