using MeldaZa.CoreAssets.GUI.Framework.Services;

namespace MeldaZa.Products.Wall.Resources
{
    /// <summary>
    /// Resources of the wall application.
    /// </summary>
    internal static partial class WallResources
    {
        /// <summary>
        /// The window shown from start until the main window is ready.
        /// </summary>
        public static IGenericLoaderWindow CreateLoaderWindow()
        {
            return new GenericLoaderWindow();
        }
    }
}
