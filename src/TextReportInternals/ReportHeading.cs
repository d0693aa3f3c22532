using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace TextReportInternals
{
    /// <summary>
    /// Defines the properties of a table of contents entry.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Number} {HeaderPath}")]
    public sealed class ReportHeading
    {
        /// <summary>
        /// Plain data for one table-of-contents entry; the class does not check the values against
        /// each other.
        /// </summary>
        private string _number;

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        public string Number
        {
            get { return _number; }
            set { _number = value; }
        }

        private string _headerPath;

        /// <summary>
        /// Gets or sets HeaderPath data.
        /// </summary>
        public string HeaderPath
        {
            get { return _headerPath; }
            set { _headerPath = value; }
        }

        private string _header;

        /// <summary>
        /// Gets or sets Header data.
        /// </summary>
        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }

        private int _level;

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        private Option _option;

        /// <summary>
        /// Gets or sets the option of the current page.
        /// </summary>
        public Option Option
        {
            get { return _option; }
            set { _option = value; }
        }
    }
}
