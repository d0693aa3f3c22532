namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text
{
    /// <summary>
    /// A single page of a text report.
    /// </summary>
    public sealed class TextReportPage
    {
        private string _content;

        /// <summary>
        /// Holds one page's text exactly as split or read, with no trimming.
        /// </summary>
        public TextReportPage(string content)
        {
            Content = content;
        }

        public TextReportPage()
        {
        }

        /// <summary>
        /// Gets or sets the page text.
        /// </summary>
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
    }
}
