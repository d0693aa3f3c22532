using System.Windows.Input;

namespace MeldaZa.Products.Wall.Resources
{
    internal static partial class WallResources
    {
        /// <summary>The plain arrow cursor of the pointing tools.</summary>
        public static Cursor Black_Arrow_CursorData => Cursors.Arrow;
    }
}
