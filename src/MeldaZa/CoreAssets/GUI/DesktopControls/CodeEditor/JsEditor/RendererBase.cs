namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
  using System.Windows.Media;
  using ICSharpCode.AvalonEdit.Document;
  using ICSharpCode.AvalonEdit.Editing;
  using ICSharpCode.AvalonEdit.Rendering;

  /// <summary>
  /// Background renderer that marks text segments of a text area with a brush and pen.
  /// Keeps its state; draws nothing.
  /// </summary>
  public abstract class RendererBase : IBackgroundRenderer
  {
    protected Brush markerBrush;
    protected Pen markerPen;

    protected RendererBase(TextArea textArea)
    {
      this.TextArea = textArea;
    }

    protected TextArea TextArea { get; }

    public KnownLayer Layer => KnownLayer.Selection;

    public virtual void Draw(TextView textView, DrawingContext drawingContext)
    {
    }

    protected void DrawGeometry(TextView textView, DrawingContext drawingContext, ISegment segment)
    {
    }
  }
}
