/*
 * Underlines positioned error feedback with a dashed red line on the editor's background layer.
 * For each error it finds the line, takes the text from the error column to the first space or the
 * line end, and draws along the bottom of that span.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
  internal sealed class SptxErrorHighlightingManager : IBackgroundRenderer
  {
    /// <summary>
    /// Read on every draw, so list changes appear on the next render.
    /// </summary>
    private readonly IList<CodeFeedbackInfo> codeFeedback;
    private readonly System.Windows.Media.Pen dashPen;

    /// <summary>
    /// Creates a background renderer that underlines errors with a dashed line.
    /// </summary>
    public SptxErrorHighlightingManager(IList<CodeFeedbackInfo> codeFeedback)
    {
      this.codeFeedback = codeFeedback;
      var brush = new SolidColorBrush(Color.FromRgb(255, 0, 0));
      // Frozen brush and pen can be reused across renders without change tracking.
      brush.Freeze();
      var pen = new Pen(brush, 1.5);
      pen.DashStyle = new DashStyle(new double[] { 2, 2 }, 0);
      this.dashPen = pen;
      this.dashPen.Freeze();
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

      // Items without a position are skipped because their Line and Column are zero.
      var feedbackInfos = this.codeFeedback.Where(item => item.Type == CodeFeedbackType.Error && item.HasPositionSpecified).ToList();
      foreach (var feedbackInfo in feedbackInfos)
      {
        DocumentLine documentLine;
        if (TextDocumentExtensions.TryGetLineByNumber(textView.Document, feedbackInfo.Line, out documentLine))
        {
          // Columns are 1-based. Example: line offset 50 and column 5 give offset 54, and an
          // EndOffset of 60 gives length 6.
          int offset = documentLine.Offset + feedbackInfo.Column - 1;
          int length = documentLine.EndOffset - offset;
          // Rejects columns before the line start or past its end, which would make GetText throw.
          if (offset <= documentLine.EndOffset && offset >= 0 && length <= documentLine.Length && length >= 0)
          {
            string text = textView.Document.GetText(offset, length);
            int indexOfWhitespace = text.IndexOf(' ');
            // Only a space ends the word, not a tab. An error on a space gives an empty word and a
            // zero-length underline.
            text = text.Substring(0, indexOfWhitespace == -1 ? text.Length : indexOfWhitespace);

            // This location is the word's end column and becomes the underline's end point.
            var startLocation = new TextLocation(feedbackInfo.Line, feedbackInfo.Column + text.Length);
            var location = new TextLocation(feedbackInfo.Line, feedbackInfo.Column);
            var startLinePos = new TextViewPosition(location);
            var start = textView.GetVisualPosition(startLinePos, VisualYPosition.LineBottom);
            var endLinePos = new TextViewPosition(startLocation);
            var end = textView.GetVisualPosition(endLinePos, VisualYPosition.LineBottom);

            // Subtracting ScrollOffset maps document coordinates to viewport coordinates.
            start -= textView.ScrollOffset;
            end -= textView.ScrollOffset;
            // The line stays horizontal at the start Y.
            drawingContext.DrawLine(this.dashPen, start, new Point(end.X, start.Y));
          }
        }
      }
    }
  }
}
