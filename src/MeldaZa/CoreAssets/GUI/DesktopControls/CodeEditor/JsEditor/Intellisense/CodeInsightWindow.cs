/*
 * Insight window whose position can be requested before its native window exists: a SetPosition
 * call made before OnSourceInitialized is stored and applied there, while later calls move the
 * window at once.
 */
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit;
using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
  internal sealed class CodeInsightWindow : CustomInsightWindow
  {
    private bool isSourceInitialized;
    private TextViewPosition? location;

    public CodeInsightWindow(TextArea textArea)
        : base(textArea)
    {
    }

    public bool IsClosed { get; private set; }

    protected override void OnSourceInitialized(EventArgs e)
    {
      base.OnSourceInitialized(e);

      // Applies the last position stored before initialization; a second early call overwrites the
      // first.
      if (this.location.HasValue)
      {
        this.SetPosition(this.location.Value);
        this.location = null;
      }

      this.isSourceInitialized = true;

      // Passes false here, where the completion window's tooltip passes true.
      DocumentationUiBuilder.ApplyDocumentationUiOptions(this, false);
    }

    protected override void OnClosed(EventArgs e)
    {
      this.IsClosed = true;
      base.OnClosed(e);
    }

    public void SetPosition(int line, int column)
    {
      if (this.isSourceInitialized)
      {
        this.SetPosition(new TextViewPosition(line, column));
        this.location = null;
      }
      else
      {
        this.location = new TextViewPosition(line, column);
      }
    }
  }
}
