/*
 * Lists the comparison operators a converter can apply to two numbers.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Converters
{
    public enum NumbersComparer
    {
        Equal,
        Greater,
        GreaterEqual,
        Smaller,
        SmallerEqual,
        Different
    }
}
