/*
 * Lists three horizontal positions, left, center and right, as a style choice.
 */
namespace MeldaZa.CoreAssets.Wall.Core.Resources
{
    public enum StyleType{ 
        Left,
        Center,
        Right
    }
}
