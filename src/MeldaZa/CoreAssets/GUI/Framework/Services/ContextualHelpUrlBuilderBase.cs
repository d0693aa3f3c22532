using System.Reflection;
using Alphaleonis.Win32.Filesystem;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// This is the base class for all product specific utilities for building contextual help urls.
    /// </summary>
    public abstract class ContextualHelpUrlBuilderBase : IContextualHelpUrlBuilder
    {
        /// <summary>
        /// Set once by the constructor and used by CreateWebBrowserUrl to decide between the local
        /// manual and the web site.
        /// </summary>
        public IFileSystemService FileSystemService { get; }

        protected ContextualHelpUrlBuilderBase(IFileSystemService fileSystemService)
        {
            FileSystemService = fileSystemService;
        }

        /// <summary>
        /// The returned string becomes the URL fragment after '#'. For an identifier "Walls", it
        /// yields "pagemode=bookmarks&amp;nameddest=Walls".
        /// </summary>
        public virtual string CreateUrlParameters(HelpID helpId)
        {
            CoreUtilities.Guard.RequireNotNull(helpId, "helpId", Component.GUIFramework, "{DAA0C3D0-D43C-4ABD-A84C-E8D3E178A491}");
            return "pagemode=bookmarks&nameddest={0}".FormatWith(helpId.Identifier);
        }

        /// <summary>
        /// Compute the url for a webbrowser to show the topic id.
        /// If a local manual is installed then show the help there otherwise show it 
        /// on the help web site in a web browser.
        /// </summary>
        /// <param name="helpId">The help topic id for which to return the help url. Must not be NULL.</param>
        /// <returns>Returns the url string to show the help in a browser throws if NULL.</returns>
        /// <param name="manualFileName">The help manual file name to use.</param>
        /// <param name="webBaseAddress">The base url address of the help web site.</param>
        public virtual string CreateWebBrowserUrl(HelpID helpId, string manualFileName, string webBaseAddress)
        {
            // let us check if the file exists there. If it is the  case use this help page. 
            string path = GetLocalFilePath();
            // The local manual wins whenever the file exists. The web address is only used when
            // GetLocalFilePath returns a path that is not present, including an empty path.
            if (FileSystemService.FileExists(path))
            {
                // The URL is wrapped in double quotes, so a path with spaces stays one argument
                // when it is handed to a browser or shell.
                return "\"file:///{0}#{1}\"".FormatWith(path, CreateUrlParameters(helpId));
            }

            // Placeholder order differs from the format arguments: {2} is the base address, {0}
            // the file name, {1} the fragment, giving "base/file#params".
            return "\"{2}/{0}#{1}\"".FormatWith(manualFileName, CreateUrlParameters(helpId), webBaseAddress);
        }

        /// <summary>
        /// Computes the url for a web browser to show the help topic identified by helpId.
        /// </summary>
        public abstract string CreateWebBrowserUrl(HelpID helpId);

        /// <summary>
        /// Gets the local path to a manual.
        /// </summary>
        /// <returns>Returns the local path to a manual.</returns>
        public abstract string GetLocalFilePath();

        /// <summary>
        /// The path is resolved next to the assembly holding this class, not the entry executable.
        /// An empty string comes back when that location cannot be determined.
        /// </summary>
        public virtual string GetLocalFilePath(string manualSubdirectory, string manualFileName)
        {
            // Get the calling executing assembly.
            var assembly = Assembly.GetExecutingAssembly();
            if (assembly == null || string.IsNullOrWhiteSpace(assembly.Location))
            {
                return string.Empty;
            }

            // get the directory name of the application
            var path = Path.GetDirectoryName(assembly.Location);
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            return Path.Combine(path, manualSubdirectory, manualFileName);
        }
    }
}
