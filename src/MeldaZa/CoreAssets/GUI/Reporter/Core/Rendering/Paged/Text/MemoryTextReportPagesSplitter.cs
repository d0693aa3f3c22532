/*
 * Splits an in-memory report text at form-feed characters into pages and lets a reader step
 * through them one at a time. The reader starts before the first page, and each MoveNext call
 * moves forward by one page.
 */
using System.Collections.Generic;
using System.Linq;
using TextReportInternals;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text
{
    public sealed class MemoryTextReportPagesSplitter : IReportSource
    {
        public MemoryTextReportPagesSplitter(string text)
        {
            // Split always returns at least one piece, so text with no form feed becomes one page.
            // For example, "a\fb" gives two pages, "a" and "b".
            _pages = text.Split('\f').Select(a => new TextReportPage { Content = a }).ToList();
        }

        /// <summary>
        /// Gets whether are any more pages available to read.
        /// </summary>
        public bool HasNextPage
        {
            get { return _currentPageNumber != _pages.Count - 1; }
        }

        public TextReportPage CurrentPage
        {
            get { return _currentPage; }
            private set { _currentPage = value; }
        }

        public bool MoveNext()
        {
            if (HasNextPage)
            {
                _currentPageNumber++;
                CurrentPage = _pages[_currentPageNumber];
                return true;
            }
            return false;
        }

        private readonly List<TextReportPage> _pages;

        private TextReportPage _currentPage;

        /// <summary>
        /// -1 means no page has been read yet, so the first MoveNext moves to index 0.
        /// </summary>
        private int _currentPageNumber = -1;
    }
}
