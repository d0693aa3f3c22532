/*
 * Assigns fixed integer codes 0 through 42 to named number formats. The explicit values, not
 * declaration order, fix each code, so reordering members keeps codes stable while renumbering one
 * changes every value built on it.
 */
using System.Diagnostics.CodeAnalysis;

namespace MeldaZa.CoreAssets.GUI.DesktopControls
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum NativeNumberFormat
    {
        F10_4 = 0,
        F10_3 = 1,
        F10_2 = 2,
        F10_1 = 3,
        F10_0 = 4,
        F12_4 = 5,
        F12_3 = 6,
        F12_2 = 7,
        F12_1 = 8,
        F12_0 = 9,
        F11_2 = 10,
        F12_5 = 11,
        F7_3 = 12,
        F7_0 = 13,
        F8_0 = 14,
        F8_1 = 15,
        F8_2 = 16,
        F8_3 = 17,
        F8_4 = 18,
        F8_5 = 19,
        F8_6 = 20,
        F6_2 = 21,
        F6_3 = 22,
        F9_0 = 23,
        F9_2 = 24,
        F9_3 = 25,
        F9_4 = 26,
        F5_3 = 27,
        F5_2 = 28,
        F5_0 = 29,
        F7_2 = 30,
        G = 31,
        G3 = 32,
        G8 = 33,
        G10 = 34,
        G12 = 35,
        E10_2 = 36,
        F11_5 = 37,
        F11_3 = 38,
        G12_5 = 39,
        F11_0 = 40,
        G11_5 = 41,
        G12_4 = 42,
    }
}
