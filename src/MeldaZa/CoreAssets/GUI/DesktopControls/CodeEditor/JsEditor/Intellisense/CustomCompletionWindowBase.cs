using System;
using System.Windows;
using ICSharpCode.AvalonEdit.Editing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
  /// <summary>
  /// Window shown over a text area for the text between StartOffset and EndOffset.
  /// </summary>
  public class CustomCompletionWindowBase : Window
  {
    public CustomCompletionWindowBase(TextArea textArea)
    {
      this.TextArea = textArea ?? throw new ArgumentNullException(nameof(textArea));
      this.StartOffset = this.EndOffset = textArea.Caret.Offset;
    }

    public TextArea TextArea { get; }

    public int StartOffset { get; set; }

    public int EndOffset { get; set; }

    public bool IsClosing { get; protected set; }

    protected virtual bool CloseOnFocusLost => true;

    /// <summary>
    /// Raises the preview event and then the event with the same arguments on the target;
    /// returns whether either handled them.
    /// </summary>
    public static bool RaiseEventPair(UIElement target, RoutedEvent previewEvent, RoutedEvent @event, RoutedEventArgs args)
    {
      if (target == null)
        throw new ArgumentNullException(nameof(target));
      if (args == null)
        throw new ArgumentNullException(nameof(args));
      if (previewEvent != null)
      {
        args.RoutedEvent = previewEvent;
        target.RaiseEvent(args);
      }
      args.RoutedEvent = @event ?? throw new ArgumentNullException(nameof(@event));
      target.RaiseEvent(args);
      return args.Handled;
    }

    protected virtual void OnParentPositionChanged()
    {
    }

    protected virtual void DetachEvents()
    {
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      this.DetachEvents();
    }
  }
}
