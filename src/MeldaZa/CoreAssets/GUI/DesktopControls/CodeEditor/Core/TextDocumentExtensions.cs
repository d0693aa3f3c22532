using ICSharpCode.AvalonEdit.Document;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Core
{
  public static class TextDocumentExtensions
  {
    /// <summary>
    /// Gets the line with the given 1-based number, or false when the document has no such line.
    /// </summary>
    public static bool TryGetLineByNumber(this TextDocument document, int lineNumber, out DocumentLine line)
    {
      if (document == null || lineNumber < 1 || lineNumber > document.LineCount)
      {
        line = null;
        return false;
      }
      line = document.GetLineByNumber(lineNumber);
      return true;
    }
  }
}
