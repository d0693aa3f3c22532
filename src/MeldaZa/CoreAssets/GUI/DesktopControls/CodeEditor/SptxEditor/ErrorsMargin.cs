/*
 * Draws a narrow gutter next to the AvalonEdit text view, with a red bar on each visible line that
 * has an error-type feedback item. It repaints when the feedback collection raises
 * CollectionChanged, if it supports that, and when the view's visual lines change. The
 * visual-lines subscription moves to the new view in OnTextViewChanged.
 */
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
  /// <summary>
  /// Represents a margin that marks lines with errors in Sptx editor.
  /// </summary>
  public sealed class ErrorsMargin : AbstractMargin
  {
    /// <summary>
    /// Held by reference, so the owner's later changes appear on the next render.
    /// </summary>
    private readonly IList<CodeFeedbackInfo> feedbackInfo;
    /// <summary>
    /// Fixed gutter width. MeasureOverride reports it with zero height, so the layout decides the
    /// height.
    /// </summary>
    private readonly double width = 5;

    public ErrorsMargin(IList<CodeFeedbackInfo> feedbackInfo)
    {
      this.feedbackInfo = feedbackInfo;

      var notifyCollectionChanged = feedbackInfo as INotifyCollectionChanged;
      if (notifyCollectionChanged != null)
      {
        notifyCollectionChanged.CollectionChanged += this.ErrorsChanged;
      }

      Cursor = System.Windows.Input.Cursors.UpArrow;
    }

    protected override void OnTextViewChanged(ICSharpCode.AvalonEdit.Rendering.TextView oldTextView, ICSharpCode.AvalonEdit.Rendering.TextView newTextView)
    {
      if (oldTextView != null)
      {
        // unsubscribe the event
        oldTextView.VisualLinesChanged -= this.TextView_VisualLinesChanged;
      }

      base.OnTextViewChanged(oldTextView, newTextView);

      if (newTextView != null)
      {
        // subscribe the event
        newTextView.VisualLinesChanged += this.TextView_VisualLinesChanged;
      }

      // Repaints so the markers match the new view, or clears them when there is none.
      this.InvalidateVisual();
    }

    protected override Size MeasureOverride(Size availableSize)
    {
      return new Size(this.width, 0);
    }

    protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
    {
      Size renderSize = this.RenderSize;

      // Fill in the background
      drawingContext.DrawRectangle(System.Windows.Media.Brushes.White, null, new Rect(0, 0, renderSize.Width, renderSize.Height));

      // Visual lines are only read while valid, because AvalonEdit throws otherwise. The white
      // background is always drawn.
      if (this.feedbackInfo.Count > 0 && this.TextView != null && this.TextView.VisualLinesValid)
      {
        if (this.TextView.VisualLinesValid)
        {
          foreach (var visualLine in this.TextView.VisualLines)
          {
            // Only the first document line of each visual line is checked, so errors on lines
            // folded into it get no marker.
            int lineNumber = visualLine.FirstDocumentLine.LineNumber;

            // Check if an error exists for the line number
            if (this.feedbackInfo.Any(info => (info.Type == CodeFeedbackType.Error) && (info.Line == lineNumber)))
            {
              // Only the first wrapped row is marked. Its Y positions are in document space and
              // are shifted by VerticalOffset below.
              double lineStart = visualLine.GetTextLineVisualYPosition(visualLine.TextLines[0], ICSharpCode
                  .AvalonEdit.Rendering.VisualYPosition.TextTop);
              double lineEnd = visualLine.GetTextLineVisualYPosition(visualLine.TextLines[0], ICSharpCode
                  .AvalonEdit.Rendering.VisualYPosition.TextBottom);

              // Example: TextTop 120, TextBottom 135 and VerticalOffset 100 give a bar 3 wide at x
              // 1, y 20, height 15.
              drawingContext.DrawRectangle(System.Windows.Media.Brushes.Red, new Pen(), new Rect(1, lineStart - this.TextView.VerticalOffset, 3, Math
                  .Abs(lineEnd - lineStart)));
            }
          }
        }
      }

      base.OnRender(drawingContext);
    }

    private void ErrorsChanged(object sender, EventArgs e)
    {
      this.InvalidateVisual();
    }

    private void TextView_VisualLinesChanged(object sender, EventArgs e)
    {
      this.InvalidateVisual();
    }
  }
}
