/*
 * Holds the three switches that ContextualHelpService.Initialize copies to turn each help-launch
 * approach on or off.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    public sealed class ContextualHelpServiceConfiguration
    {
        public bool AllowLocalHelp { get; set; }

        public bool AllowWebBrowserHelp { get; set; }

        public bool FallbackToShellExecute { get; set; }
    }
}
