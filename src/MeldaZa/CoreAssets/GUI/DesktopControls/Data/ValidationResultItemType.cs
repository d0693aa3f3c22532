/*
 * Grades validation result items as error, warning or info; Error is zero.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public enum ValidationResultItemType
    {
        Error,

        Warning,

        Info,
    }
}
