/*
 * While the text view draws, highlights the other places where the current selection occurs. After
 * the base draws, a selection of at least three characters that neither starts nor ends with a
 * newline is looked up in the document. Each match that does not contain the caret is drawn
 * through DrawGeometry.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Media;
  using ICSharpCode.AvalonEdit.Document;
  using ICSharpCode.AvalonEdit.Editing;
  using ICSharpCode.AvalonEdit.Rendering;
  using MeldaZa.CoreAssets.Infrastructure.Extensions;

  public sealed class SelectionRenderer : RendererBase
  {
    public SelectionRenderer(TextArea textArea, Brush color = null)
        : base(textArea)
    {
      this.markerBrush = color ?? Brushes.Yellow;
      this.markerPen = new Pen(this.markerBrush, 1);
    }

    public override void Draw(TextView textView, DrawingContext drawingContext)
    {
      base.Draw(textView, drawingContext);

      // Any failure while finding or drawing matches is written to the console instead of escaping
      // from Draw.
      try
      {
        string selectedText = this.TextArea.Selection.GetText();

        if (!string.IsNullOrEmpty(selectedText) && selectedText.Length >= 3 && !selectedText.StartsWith(Environment.NewLine) && !selectedText.EndsWith(Environment.NewLine) && !selectedText.Equals(Environment.NewLine))
        {

          List<TextSegment> allTextSegments = new List<TextSegment>();

          // When the selection equals the whole document, ignoring case, one segment starting at
          // offset 0 is used instead of searching.
          if (string.Equals(selectedText, this.TextArea.Document.Text, StringComparison.OrdinalIgnoreCase))
            allTextSegments.Add(new TextSegment { StartOffset = 0, EndOffset = selectedText.Length - 1, Length = selectedText.Length });
          else
            allTextSegments.AddRange(this.TextArea.Document.Text.FindAllIndexes(selectedText, true, 350).Select(item => new TextSegment { StartOffset = item, EndOffset = item + selectedText.Length, Length = selectedText.Length }));

          foreach (var selectionSegment in allTextSegments)
          {
            // Skips any match that contains the caret, with both ends counted as inside.
            if (selectionSegment.StartOffset <= this.TextArea.Caret.Offset && this.TextArea.Caret.Offset <= selectionSegment.EndOffset)
              continue;

            this.DrawGeometry(textView, drawingContext, selectionSegment);
          }
        }
      }
      catch (OutOfMemoryException ex)
      {
        Console.WriteLine(ex);
      }
      catch (Exception e)
      {
        Console.WriteLine(e);
      }
    }

  }
}
