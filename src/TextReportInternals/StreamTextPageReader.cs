using System;
using System.IO;
using System.Text;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text;

namespace TextReportInternals
{
  internal sealed class StreamTextPageReader : IReportSource
  {
    private readonly Stream _stream;
    private readonly StreamReader _sr;
    /// <summary>
    /// Initializes a new instance of the <see cref="StreamTextPageReader" /> class.
    /// </summary>
    public StreamTextPageReader(Stream stream)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }
      _stream = stream;
      HasNextPage = true;
      _sr = new StreamReader(stream);
    }

    /// <summary>
    /// Gets whether are any more pages available to read.
    /// </summary>
    public bool HasNextPage
    {
      get { return _hasNextPage; }
      private set { _hasNextPage = value; }
    }

    /// <summary>
    /// Gets the current page.
    /// </summary>
    public TextReportPage CurrentPage
    {
      get { return _currentPage; }
      private set { _currentPage = value; }
    }

    /// <summary>
    /// Reads the next page.
    /// </summary>
    public bool MoveNext()
    {
      // Reads lines up to a line starting with a form feed; that line's remaining text begins the
      // next page rather than ending this one.
      var bookmark = string.Empty;
      string line;
      HasNextPage = false;
      while ((line = _sr.ReadLine()) != null)
      {
        if (line.Length > 0 && line[0] == '\f')
        {
          bookmark = line;
          break;
        }
        _sb.AppendLine(line);
      }

      CurrentPage = new TextReportPage(_sb.ToString());

      // Returns false for an empty page, so a stream ending in a form-feed line yields a final
      // false even though the page was set.
      var hasText = _sb.Length>0;
      _sb.Clear();
      if (!string.IsNullOrEmpty(bookmark))
      {
        // The carried-over text is kept in the buffer so it becomes the first line of the next
        // page.
        bookmark = bookmark.Substring(1); // remove FF
        if (!string.IsNullOrWhiteSpace(bookmark))
        {
          _sb.AppendLine(bookmark);
        }
        HasNextPage = true;
      }

      return hasText;
    }

    private bool _hasNextPage;

    private TextReportPage _currentPage;

    private readonly StringBuilder _sb = new StringBuilder();
  }
}
