/*
 * An immutable message about the code, an error unless stated otherwise, that may be tied to a
 * line and column. HasPositionSpecified shows which constructor made it.
 */
using Telerik.Windows.Documents.Spreadsheet.Core;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
  public sealed class CodeFeedbackInfo : NotifyPropertyChangedBase
  {
    public CodeFeedbackInfo(string message, int line, int column, CodeFeedbackType type = CodeFeedbackType.Error)
    {
      Type = type;
      Message = message;
      Line = line;
      Column = column;
      HasPositionSpecified = true;
    }

    /// <summary>
    /// Line and Column stay 0 here, so consumers must check HasPositionSpecified before using them.
    /// </summary>
    public CodeFeedbackInfo(string message, CodeFeedbackType type = CodeFeedbackType.Error)
    {
      Type = type;
      Message = message;
      HasPositionSpecified = false;
    }

    public CodeFeedbackType Type { get; }
    public string Message { get; }
    public int Line { get; }
    public int Column { get; }
    public bool HasPositionSpecified { get; }
  }
}
