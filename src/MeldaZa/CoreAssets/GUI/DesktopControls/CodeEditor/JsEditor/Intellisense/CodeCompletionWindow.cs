/*
 * Keeps the completion window's item tooltip in step with what the list shows. Once the window's
 * source is initialized, a one-way binding copies the list box's ItemsSource into a private
 * dependency property. Each change of that property moves the CollectionChanged subscription to
 * the new collection and recomputes tooltip visibility, and each later collection change
 * recomputes it again. Closing drops the subscription, and IsClosed becomes true only after the
 * window has fully closed.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
  internal sealed class CodeCompletionWindow : CustomCompletionWindow
  {
    /// <summary>
    /// Private target of the binding set in OnSourceInitialized; its change callback is the only
    /// path that switches which collection is watched.
    /// </summary>
    private static readonly DependencyProperty CurrentCompletionItemsSourceProperty =
    DependencyProperty.Register(
    nameof(CurrentCompletionItemsSource),
    typeof(IEnumerable),
    typeof(CodeCompletionWindow),
        new PropertyMetadata(
          null,
          CurrentCompletionItemsSourcePropertyChanged
        )
    );

    private ObservableCollection<ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData> collection;

    public CodeCompletionWindow(CodeTextEditor textEditor)
        : base(textEditor)
    {
      DocumentationUiBuilder.ApplyDocumentationUiOptions(this.ItemTooltip, true);
    }

    public bool IsClosed { get; private set; }

    private IEnumerable CurrentCompletionItemsSource
    {
      get => (IEnumerable)this.GetValue(CurrentCompletionItemsSourceProperty);
      set => this.SetValue(CurrentCompletionItemsSourceProperty, value);
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
      base.OnSourceInitialized(e);

      // The binding is OneWay, so the window only reads the list box's ItemsSource and never
      // writes to it.
      BindingOperations.SetBinding(
      this,
            CurrentCompletionItemsSourceProperty,
            new Binding
            {
                Source = this.CompletionList.ListBox,
                Path = new PropertyPath(ItemsControl.ItemsSourceProperty.Name),
                Mode = BindingMode.OneWay
            }
        );
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // IsClosing stays true from here until OnClosed clears it and sets IsClosed.
      this.IsClosing = true;
      base.OnClosing(e);

      if (this.collection != null)
        this.collection.CollectionChanged -= this.Collection_CollectionChanged;
    }

    protected override void OnClosed(EventArgs e)
    {
      this.IsClosing = false;
      this.IsClosed = true;
      base.OnClosed(e);
    }

    private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      this.MyUpdateTooltipVisibility();
    }

    private static void CurrentCompletionItemsSourcePropertyChanged(
      DependencyObject dependencyObject,
      DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var _this = (CodeCompletionWindow)dependencyObject;

      _this.MySubscribeCollectionChanged();
    }

    private void MySubscribeCollectionChanged()
    {
      if (this.collection != null)
        this.collection.CollectionChanged -= this.Collection_CollectionChanged;

      // Any other source type, or null, leaves collection null, and that keeps the tooltip closed.
      this.collection = this.CurrentCompletionItemsSource as ObservableCollection<ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData>;

      if (this.collection != null)
      {
        // Removing the handler before adding it means reassigning the same collection still leaves
        // only one subscription.
        this.collection.CollectionChanged -= this.Collection_CollectionChanged;
        this.collection.CollectionChanged += this.Collection_CollectionChanged;
      }

      this.MyUpdateTooltipVisibility();
    }

    private void MyUpdateTooltipVisibility()
    {
      // The base class sets ItemTooltip to null after closing, hence this check; the tooltip opens
      // only when the watched collection holds at least one item.
      if (this.ItemTooltip != null)
        this.ItemTooltip.IsOpen = this.collection?.Any() == true;
    }
  }
}
