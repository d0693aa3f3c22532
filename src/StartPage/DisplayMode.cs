/*
 * Eight display modes, numbered 0 to 7, Normal through Custom.
 */
namespace StartPage
{
    internal enum DisplayMode
    {
        Normal = 0,
        Compact = 1,
        Wide = 2,
        Tall = 3,
        Full = 4,
        Print = 5,
        Draft = 6,
        Custom = 7,
    }
}
