using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using TextReportInternals;

namespace ContentRendering
{
    /// <summary>
    /// Shows the table of one report option in the results explorer; the text converter turns
    /// the report markup into the grid's text.
    /// </summary>
    public sealed class ContentRenderer
    {
        public ContentRenderer(Option option, Deformatter deformatter, object view)
        {
            Option = option;
            Deformatter = deformatter;
            View = view;
        }

        public Option Option { get; }

        public Deformatter Deformatter { get; }

        /// <summary>The view the table is shown in; null until the explorer shows it.</summary>
        public object View { get; set; }
    }
}
