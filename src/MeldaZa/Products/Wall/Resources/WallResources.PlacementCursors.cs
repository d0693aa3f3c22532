using System.Windows.Input;

namespace MeldaZa.Products.Wall.Resources
{
    internal static partial class WallResources
    {
        /// <summary>The arrow cursor of the placement tools (loads, stiffeners, restraints).</summary>
        public static Cursor Black_Arrow_Add_CursorData => Cursors.Arrow;
    }
}
