/*
 * Lists the ways a formatted unit value can be aligned in a grid.
 */
namespace MeldaZa.CoreAssets.Units.Formatters
{
    public enum UnitValueAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }
}
