/*
 * Holds application-wide defaults as static read-only fields: culture, unit system, design code,
 * load validation and warning switches, and a highlight colour.
 */
namespace EditorSupport
{
    using System.Windows.Media;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.Units;

    internal static class AppDefaults
    {
        public static readonly string EmptyValue = string.Empty;

        public static readonly string DefaultCulture = "en-US";

        public static readonly UnitSystem DefaultUnitSystem = UnitSystem.USCustomary;

        public static readonly DesignCode DefaultDesignCode = DesignCode.ACI14;

        public static readonly bool ValidateOnLoad = true;

        public static readonly bool ShowWarnings = true;

        /// <summary>
        /// Alpha 255 makes the colour fully opaque, and only the blue channel is non-zero.
        /// </summary>
        public static readonly Color DefaultHighlightColor = Color.FromArgb(255, 0, 0, 128);
    }
}
