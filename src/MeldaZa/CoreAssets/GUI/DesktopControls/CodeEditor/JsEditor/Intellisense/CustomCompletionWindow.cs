/*
 * Completion popup tied to a code editor's text area, holding a completion list and a tooltip for
 * the selected item's description. The constructor sets the size limits, places the tooltip to the
 * right of the window, and hooks list, caret, mouse-wheel and text-input events, which
 * DetachEvents removes again. When the caret moves, the list is filtered by the text typed since
 * StartOffset, or the window closes once the caret leaves the StartOffset to EndOffset range. An
 * insertion request closes the window and then has the selected item complete the text in that
 * range.
 */
using System;
using System.ComponentModel;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
  public class CustomCompletionWindow : CustomCompletionWindowBase
  {
    private readonly CodeTextEditor textEditor;
    /// <summary>
    /// Its sign flips on every parent move, so each assignment differs from the previous offset.
    /// </summary>
    private double popupPositioningFixup = 0.1;

    public ToolTip ItemTooltip { get; private set; } = new ToolTip();

    public CustomCompletionList CompletionList { get; } = new CustomCompletionList();

    public CustomCompletionWindow(CodeTextEditor textEditor)
        : base(textEditor.TextArea)
    {
      this.textEditor = textEditor;
      this.CloseAutomatically = true;
      this.SizeToContent = SizeToContent.Height;
      this.MaxHeight = 300;
      this.Width = 175;
      this.Content = this.CompletionList;
      this.Topmost = true;
      this.MinHeight = 15.0;
      this.MinWidth = 30.0;
      this.ItemTooltip.PlacementTarget = this;
      this.ItemTooltip.Placement = PlacementMode.Right;
      this.ItemTooltip.Closed += this.ItemTooltip_Closed;
      this.AttachEvents();
    }

    public bool CloseAutomatically { get; set; }

    protected override bool CloseOnFocusLost => this.CloseAutomatically;

    public bool CloseWhenCaretAtBeginning { get; set; }

    protected override void OnParentPositionChanged()
    {
      base.OnParentPositionChanged();

      if (this.ItemTooltip != null && this.ItemTooltip.IsOpen)
      {
        var popup = ItemTooltip.ParentOfType<Popup>();

        if (popup != null)
        {
          // Alternating between 0.1 and -0.1 changes HorizontalOffset every time, which makes WPF
          // recompute the popup's placement so the tooltip follows the moved window.
          popup.HorizontalOffset = this.popupPositioningFixup *= -1;
        }
      }
    }

    protected override void DetachEvents()
    {
      this.CompletionList.InsertionRequested -= this.CompletionList_InsertionRequested;
      this.CompletionList.PrototypeInsertionRequested -= this.CompletionList_PrototypeInsertionRequested;
      this.CompletionList.SelectionChanged -= this.CompletionList_SelectionChanged;
      this.TextArea.Caret.PositionChanged -= this.CaretPositionChanged;
      this.TextArea.MouseWheel -= TextArea_MouseWheel;
      this.TextArea.PreviewTextInput -= TextArea_PreviewTextInput;
      base.DetachEvents();
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);

      if (this.ItemTooltip != null)
      {
        this.ItemTooltip.IsOpen = false;
        // Once this is null, the handlers that check ItemTooltip for null do nothing to the
        // tooltip.
        this.ItemTooltip = null;
      }
    }

    protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
    {
      base.OnKeyDown(e);

      if (!e.Handled)
        this.CompletionList.HandleKey(e);
    }

    private void CompletionList_InsertionRequested(object sender, EventArgs e)
    {
      // The selection is read before Close; with no selected item the window closes and nothing is
      // inserted.
      var item = this.CompletionList.SelectedItem;
      this.Close();

      if (item == null)
        return;

      // The anchor segment spans StartOffset to EndOffset and is passed to the item together with
      // the original event args.
      item.Complete(
                this.TextArea,
                new AnchorSegment(this.TextArea.Document, this.StartOffset, this.EndOffset - this.StartOffset),
                e);
    }

    private void CompletionList_PrototypeInsertionRequested(object sender, EventArgs e)
    {
      // Only CompletionData items can complete a prototype; for any other item type the window
      // just closes.
      this.Close();
      (this.CompletionList.SelectedItem as CompletionData)?.CompletePrototype(this.TextArea, new AnchorSegment(this.TextArea.Document, this.StartOffset, this.EndOffset - this.StartOffset), e);
    }

    private void TextArea_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
    {
      // Re-raises the editor's text input as a preview and bubble event pair on this window, and
      // marks the original as handled according to what RaiseEventPair returns.
      e.Handled = RaiseEventPair(
           this,
            PreviewTextInputEvent,
            TextInputEvent,
            new System.Windows.Input.TextCompositionEventArgs(e.Device, e.TextComposition));
    }

    private void TextArea_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
      // Wheel turns over the editor are sent to the list's scroll target, and the original event
      // is marked as handled according to what RaiseEventPair returns.
      e.Handled = RaiseEventPair(
          this.GetScrollEventTarget(),
          PreviewMouseWheelEvent,
          MouseWheelEvent,
          new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta));
    }

    private void CaretPositionChanged(object sender, EventArgs e)
    {
      var offset = this.TextArea.Caret.Offset;
      // When the caret is back at StartOffset, nothing is typed: the window closes if both close
      // flags are set, and otherwise the filter is cleared.
      if (offset == this.StartOffset)
      {
        if (this.CloseAutomatically && this.CloseWhenCaretAtBeginning)
        {
          this.Close();
        }
        else
        {
          this.CompletionList.SelectItem(string.Empty);
        }
        return;
      }
      // Example: with StartOffset 10, EndOffset 13 and the caret at 12, the item is selected by
      // the two characters at offsets 10 and 11.
      if (offset >= this.StartOffset && offset <= this.EndOffset)
      {
        var document = this.TextArea.Document;
        if (document != null)
          this.CompletionList.SelectItem(document.GetText(this.StartOffset, offset - this.StartOffset));
      }
      else
      {
        // A caret before StartOffset or past EndOffset ends completion unless CloseAutomatically
        // is off.
        if (this.CloseAutomatically)
        {
          this.Close();
        }
      }
    }

    private void ItemTooltip_Closed(object sender, RoutedEventArgs e)
    {
      // Clears the content when the tooltip closes so that it keeps no stale description.
      if (this.ItemTooltip != null)
        this.ItemTooltip.Content = null;
    }

    private void CompletionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The editor's ShowInsightWindow setting also controls this tooltip: while it is off, the
      // tooltip stays closed.
      if (!this.textEditor.ShowInsightWindow)
      {
        if (this.ItemTooltip != null)
          this.ItemTooltip.IsOpen = false;

        return;
      }

      var item = this.CompletionList.SelectedItem;
      if (item == null)
        return;

      var description = item.Description;
      if (description == null)
      {
        this.ItemTooltip.IsOpen = false;
        return;
      }

      // Plain strings are wrapped in a TextBlock with wrapping on; any other description object
      // becomes the tooltip content as it is.
      if (description is string info)
      {
        this.ItemTooltip.Content = new TextBlock { Text = info, TextWrapping = TextWrapping.Wrap };
      }
      else
      {
        this.ItemTooltip.Content = description;
      }

      this.ItemTooltip.IsOpen = true;
    }

    private void AttachEvents()
    {
      this.CompletionList.InsertionRequested += this.CompletionList_InsertionRequested;
      this.CompletionList.PrototypeInsertionRequested += this.CompletionList_PrototypeInsertionRequested;
      this.CompletionList.SelectionChanged += this.CompletionList_SelectionChanged;
      this.TextArea.Caret.PositionChanged += this.CaretPositionChanged;
      this.TextArea.MouseWheel += this.TextArea_MouseWheel;
      this.TextArea.PreviewTextInput += this.TextArea_PreviewTextInput;
    }

    private UIElement GetScrollEventTarget()
    {
      if (this.CompletionList == null)
      {
        return this;
      }

      // Prefers the list's ScrollViewer, then its ListBox, then the list itself.
      return this.CompletionList.ScrollViewer ?? this.CompletionList.ListBox as UIElement ?? this.CompletionList;
    }
  }
}
