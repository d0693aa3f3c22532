/*
 * Draws dashed grey vertical indent guides for open folding sections on the editor background. For
 * each unfolded section that is not inside a folded one, it takes the smaller indentation of the
 * section's first and last lines. It then draws at that column from the bottom of the first line
 * to the top of the last.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
  internal sealed class SptxFoldingIndentLinesManager : IBackgroundRenderer
  {
    private readonly FoldingManager foldingManager;
    private readonly Pen dashPen;

    /// <summary>
    /// Small horizontal nudge added to every guide's X.
    /// </summary>
    private readonly double leftOffset = 1.5;

    public SptxFoldingIndentLinesManager(FoldingManager foldingManager)
    {
      this.foldingManager = foldingManager;
      var brush = new SolidColorBrush(Color.FromRgb(102, 102, 102));
      brush.Freeze();
      var pen = new Pen(brush, 0.5);
      pen.DashStyle = new DashStyle(new double[] { 2, 2 }, 0);
      this.dashPen = pen;
      this.dashPen.Freeze();
    }

    public KnownLayer Layer
    {
      // draw behind selection
      get { return KnownLayer.Background; }
    }

    public void Draw(ICSharpCode.AvalonEdit.Rendering.TextView textView, System.Windows.Media.DrawingContext drawingContext)
    {
      if (textView == null)
      {
        throw new ArgumentNullException("textView");
      }
      if (drawingContext == null)
      {
        throw new ArgumentNullException("drawingContext");
      }
      if (!textView.VisualLinesValid)
      {
        return;
      }
      if (textView.VisualLines.Count == 0)
      {
        return;
      }

      var textViewStart = textView.GetVisualPosition(new TextViewPosition(1, 2), VisualYPosition.LineBottom);
      var lineHeight = textViewStart.Y;
      var characterWidth = textViewStart.X;
      // Only expanded sections get guides.
      foreach (var foldingSection in this.foldingManager.AllFoldings.Where(f => f.IsFolded == false))
      {
        // If folding starts in a fold, e.g. region in a function, then we don't need to draw it.
        if (this.foldingManager.GetFoldingsContaining(foldingSection.StartOffset).Any(f => f.IsFolded))
        {
          continue;
        }

        DocumentLine lineStart = textView.Document.GetLineByOffset(foldingSection.StartOffset);
        ISegment firstLineWhitespace = TextUtilities.GetLeadingWhitespace(textView.Document, lineStart);
        DocumentLine lineEnd = textView.Document.GetLineByOffset(foldingSection.EndOffset);
        ISegment lastLineWhitespace = TextUtilities.GetLeadingWhitespace(textView.Document, lineEnd);

        // Sections whose first or last line has no indentation get no guide.
        if (firstLineWhitespace.Length > 0 && lastLineWhitespace.Length > 0)
        {
          var startLocation = textView.Document.GetLocation(firstLineWhitespace.EndOffset);
          var endLocation = textView.Document.GetLocation(lastLineWhitespace.EndOffset);

          // Example: the first line indented to column 5 and the last to column 3 give column 3,
          // so the guide sits two character widths in.
          int characterOffset = Math.Min(startLocation.Column, endLocation.Column);
          // These steps find a location on the last line at that column, but afterwards only its
          // Line is used.
          int line = textView.Document.GetLineByOffset(foldingSection.EndOffset).LineNumber;
          int offset = textView.Document.GetOffset(line, characterOffset);
          var endOfLineTextLocation = textView.Document.GetLocation(offset);
          var linePos = new TextViewPosition(startLocation);
          var linePos2 = new TextViewPosition(endOfLineTextLocation);

          var start = new Point((characterOffset - 1) * characterWidth, linePos.Line * lineHeight);
          var end = new Point((characterOffset - 1) * characterWidth, (linePos2.Line - 1) * lineHeight);

          // Subtracting the scroll offset maps document coordinates to viewport coordinates.
          start -= textView.ScrollOffset;
          end -= textView.ScrollOffset;
          start.X += leftOffset;
          end.X += leftOffset;
          drawingContext.DrawLine(this.dashPen, start, new Point(start.X, end.Y));
        }
      }
    }
  }
}
