/*
 * Holds the XAML namespace URI shared by this assembly's controls.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls
{
    internal static class Constants
    {
        public const string GlobalAssemblyXamlNamespace = "http://schemas.example/controls";
    }
}
