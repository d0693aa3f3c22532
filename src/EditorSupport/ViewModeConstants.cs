/*
 * Defines five integer constants, 0 to 4; being const, their values are inlined at compile time.
 */
namespace EditorSupport
{
    internal static class ViewModeConstants
    {
        public const int Mode0 = 0;

        public const int Mode1 = 1;

        public const int Mode2 = 2;

        public const int Mode3 = 3;

        public const int Mode4 = 4;
    }
}
