using System.Windows.Input;

namespace MeldaZa.Products.Wall.Resources
{
    internal static partial class WallResources
    {
        /// <summary>The cross cursor of the results pointing tools (contours and diagrams).</summary>
        public static Cursor Cross_Add_CursorData => Cursors.Cross;
    }
}
