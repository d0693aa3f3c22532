using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Editing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
  /// <summary>
  /// Window showing information about the code at a text position. Keeps the position; draws nothing.
  /// </summary>
  public class CustomInsightWindow : CustomCompletionWindowBase
  {
    private TextViewPosition position;

    public CustomInsightWindow(TextArea textArea)
        : base(textArea)
    {
    }

    public bool CloseAutomatically { get; set; }

    protected override bool CloseOnFocusLost => this.CloseAutomatically;

    public void SetPosition(TextViewPosition position)
    {
      this.position = position;
    }
  }
}
