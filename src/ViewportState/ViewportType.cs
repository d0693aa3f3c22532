/*
 * Two viewport kinds: Default (0) and Edit (1).
 */
namespace ViewportState
{
    internal enum ViewportType
    {
        Default = 0,
        Edit = 1,
    }
}
