using Alphaleonis.Win32.Filesystem;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;

namespace MeldaZa.Products.Wall.Services
{
    /// <summary>
    /// The manual of the wall application: "Manual/&lt;short name&gt; Manual.pdf" next to the
    /// program. Without it the browser is pointed at the same place.
    /// </summary>
    internal sealed class WallContextualHelpUrlBuilder : ContextualHelpUrlBuilderBase
    {
        private const string ManualSubdirectory = "Manual";

        private const string ManualFileName = WallGlobalInfo.ShortName + " Manual.pdf";

        public WallContextualHelpUrlBuilder(IFileSystemService fileSystemService)
            : base(fileSystemService)
        {
        }

        public override string CreateWebBrowserUrl(HelpID helpId)
        {
            var localFilePath = GetLocalFilePath();
            return CreateWebBrowserUrl(helpId, ManualFileName, string.IsNullOrEmpty(localFilePath) ? string.Empty : "file:///" + Path.GetDirectoryName(localFilePath));
        }

        public override string GetLocalFilePath()
        {
            return GetLocalFilePath(ManualSubdirectory, ManualFileName);
        }
    }
}
