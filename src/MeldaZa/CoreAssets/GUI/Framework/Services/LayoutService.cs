/*
 * Implements ILayoutService by passing path shortening straight to LayoutHelper.CompactPath, with
 * no checks or state of its own.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// <see cref="ILayoutService"/> over <see cref="LayoutHelper"/>.
    /// </summary>
    public sealed class LayoutService : ILayoutService
    {
        public string CompactPath(string path, int length)
        {
            return LayoutHelper.CompactPath(path, length);
        }
    }
}
