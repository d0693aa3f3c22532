using MeldaZa.CoreAssets.GUI.DesktopControls;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Opens the manual at the topic of a help identifier (F1 on an element that names one).
    /// </summary>
    public interface IContextualHelpService
    {
        void ShowHelp(HelpID helpId);

        void Initialize(ContextualHelpServiceConfiguration configuration);
    }

    /// <summary>
    /// Where the manual is: a local file, or an address for the web browser.
    /// </summary>
    public interface IContextualHelpUrlBuilder
    {
        string CreateWebBrowserUrl(HelpID helpId);

        string GetLocalFilePath();
    }
}
