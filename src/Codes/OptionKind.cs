/*
 * Numbered option kinds counting up from zero, each member one higher than the last.
 */
using System.Security;

namespace Codes
{
    internal enum OptionKind
    {
        Case0 = 0,
        Case1,
        Case2,
        Case3,
        Case4,
        Case5,
        Case6,
        Case7,
        Case8,
        Case9,
        Case10,
        Case11,
        Case12,
        /// <summary>
        /// Inside takes value 13, the slot between Case12 and Case14.
        /// </summary>
        Inside,
        Case14,
        Case15,
        Case16,
        Case17,
        Case18,
        Case19,
        Case20,
        Case21,
        Case22,
        Case23,
        Case24,
        Case25,
        Case26
    }
}
