/*
 * Off and on states plus two color-table choices.
 */
using System.Security;
using MeldaZa.CoreAssets.AppFramework;

namespace Codes
{
    public enum Toggle
    {
        Off,
        On,
        HotToCold,
        RainbowColorTable,
        /// <summary>
        /// Feet5Colors is an alias sharing RainbowColorTable's value, 3.
        /// </summary>
        Feet5Colors = RainbowColorTable
    }
}
