namespace WallReportRendering
{
    using TextReportInternals;
    using System;

    /// <summary>
    /// Turns entity-encoded report text into plain text for the fixed-width output.
    /// </summary>
    internal sealed class HtmlTextDecoder : Deformatter
    {
        public string Format(string value)
        {
            var processor = new DecoderScope();
            // After entity conversion, any remaining &lt;/&gt; and non-breaking spaces become
            // plain characters. "²" becomes "^2", so squared units read correctly on a plain-text
            // page.
            return processor.ConvertText(value).Replace("&lt;", "<").Replace("&gt;", ">").Replace(ReportHelpers.HtmlSymbols.NonBreakingSpace, " ").Replace("²", "^2");
        }

        private sealed class DecoderScope : EntityTextConverter
        {
        }
    }
}
