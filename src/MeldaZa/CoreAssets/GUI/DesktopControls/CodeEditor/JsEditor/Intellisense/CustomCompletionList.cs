using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.CodeCompletion;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
  /// <summary>
  /// List of completion items filtered by the typed prefix. Keeps its state; draws nothing.
  /// </summary>
  public class CustomCompletionList : Control
  {
    private IEnumerable<ICompletionData> source = Enumerable.Empty<ICompletionData>();
    private ObservableCollection<ICompletionData> currentList;

    public CustomCompletionList()
    {
      this.ListBox.SelectionChanged += (sender, e) => this.SelectionChanged?.Invoke(this, e);
    }

    public event EventHandler InsertionRequested;

    public event EventHandler PrototypeInsertionRequested;

    public event SelectionChangedEventHandler SelectionChanged;

    /// <summary>
    /// Raised with the new filtered collection as sender whenever SelectItem filters again.
    /// </summary>
    public event NotifyCollectionChangedEventHandler CurrentCompletionListChanged;

    public ListBox ListBox { get; } = new ListBox();

    public ScrollViewer ScrollViewer { get; set; }

    public IEnumerable<ICompletionData> Source
    {
      get => this.source;
      set => this.source = value ?? Enumerable.Empty<ICompletionData>();
    }

    public ICompletionData SelectedItem => this.ListBox.SelectedItem as ICompletionData;

    /// <summary>
    /// Shows the items whose text starts with the given text (case-insensitive) and selects the first.
    /// </summary>
    public void SelectItem(string text)
    {
      text = text ?? string.Empty;
      this.currentList = new ObservableCollection<ICompletionData>(
        this.source.Where(item => item.Text != null && item.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase)));
      this.ListBox.ItemsSource = this.currentList;
      this.ListBox.SelectedIndex = this.currentList.Count > 0 ? 0 : -1;
      this.CurrentCompletionListChanged?.Invoke(this.currentList, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>
    /// Up/Down move the selection, Enter/Tab request the insertion of the selected item.
    /// </summary>
    public void HandleKey(KeyEventArgs e)
    {
      int count = this.ListBox.Items.Count;
      switch (e.Key)
      {
        case Key.Down:
          if (count > 0)
            this.ListBox.SelectedIndex = Math.Min(this.ListBox.SelectedIndex + 1, count - 1);
          e.Handled = true;
          break;
        case Key.Up:
          if (count > 0)
            this.ListBox.SelectedIndex = Math.Max(this.ListBox.SelectedIndex - 1, 0);
          e.Handled = true;
          break;
        case Key.Enter:
        case Key.Tab:
          e.Handled = true;
          this.InsertionRequested?.Invoke(this, EventArgs.Empty);
          break;
      }
    }
  }
}
