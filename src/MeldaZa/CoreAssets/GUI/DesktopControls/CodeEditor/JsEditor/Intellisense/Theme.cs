/*
 * Central sizes, brushes, colors and fonts for the editor's insight popups and syntax
 * highlighting. Brushes are created frozen and colors pass through unchanged, so each static value
 * can be shared by every control that uses it.
 */
using System.Windows;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    internal sealed class Theme
    {
        public const int FontSize = 12;
        public const int LineHeight = 16;
        public const double DocumentationHostMaxWidth = 500;
        public static readonly Brush InsightsDocumentationHostBackgroud = Theme.Brush("#E2E2E2");
        public static readonly Brush CompletionDocumentationHostBackgroud = Theme.Brush("#E8E8E8");
        public static readonly Brush DocumentationHostBorderBrush = Theme.Brush("#DBCECC");
        public static readonly Thickness DocumentHostBorderThickness = new Thickness(1);
        /// <summary>
        /// WPF reads the comma-separated names as a fallback list and uses the first family that is
        /// installed.
        /// </summary>
        public static readonly FontFamily DefaultFontFamily = Theme.Font("Consolas, Courier New, Courier");
        public static readonly Color FunctionsHighlightingColor = Theme.Color(Colors.Blue);
        public static readonly Color ArraysHighlightingColor = Theme.Color(Colors.MediumVioletRed);
        public static readonly Color CommentsColor = Theme.Color(Colors.Green);
        public static readonly Color StringsColor = Theme.Color(Colors.Red);
        public static readonly Color DigitsColor = Theme.Color(Colors.DarkGray);
        public static readonly Color FormattingStringsColor = Theme.Color(Colors.DarkSlateGray);
        public static readonly Brush IntellisenseErrorMessageForegroundBrush = Theme.Brush(Colors.Red);
        public static readonly Brush ParametersTypeBrush = Brushes.DarkSlateBlue;
        /// <summary>
        /// Alpha 22 of 255 (about 9%) and 52 (about 20%) over pure blue give a faint fill with a
        /// somewhat stronger border.
        /// </summary>
        public static readonly Color DefaultBracketHighlightBackground = System.Windows.Media.Color.FromArgb(22, 0, 0, byte.MaxValue);
        public static readonly Color DefaultBracketHighlightBorder = System.Windows.Media.Color.FromArgb(52, 0, 0, byte.MaxValue);
        private static FontFamily Font(string font) => new FontFamily(font);
        private static Color Color(Color color) => color;
        /// <summary>
        /// Freezing makes the brush immutable, which lets one static instance be used by many
        /// controls and across threads.
        /// </summary>
        private static Brush Brush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
        /// <summary>
        /// Parses a hex color string through ColorConverter; an unparsable string throws during
        /// static initialization and makes the whole type unusable.
        /// </summary>
        private static Brush Brush(string color) => Theme.Brush((Color)ColorConverter.ConvertFromString(color));
    }
}
