/*
 * Provides a find-and-replace panel for an AvalonEdit TextEditor, shown as an adorner over its
 * text area. Install creates the panel, attaches it to the editor and nests its SearchInputHandler
 * in the text area's default input handler. Changing the pattern or the regex, case or whole-word
 * options rebuilds an ISearchStrategy and reruns the search. The search refills the background
 * renderer's result list, which highlights matches and which FindNext and FindPrevious walk. Open
 * swaps any JsEditor.SelectionRenderer in the text view for that renderer and Close swaps it back;
 * while closed, searching does nothing, and document events keep the results current while open.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Search;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using ClearValidationErrors = System.Windows.Controls.Validation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SearchAndReplace
{
    /// <summary>
    /// Install is the public way to create the panel, because the constructor is private. Attach
    /// must run before the other members, which use its fields without null checks.
    /// </summary>
    public sealed class SearchAndReplacePanel : Control
   {
      /// <summary>
      /// UseRegex, MatchCase, WholeWords and SearchPattern share SearchPatternChangedCallback, so
      /// changing any one of them rebuilds the strategy and searches again.
      /// </summary>
      public static readonly DependencyProperty UseRegexProperty;
      public static readonly DependencyProperty MatchCaseProperty;
      public static readonly DependencyProperty WholeWordsProperty;
      public static readonly DependencyProperty SearchPatternProperty;
      public static readonly DependencyProperty MarkerBrushProperty;
      public static readonly DependencyProperty ReplaceValueProperty;
      public static readonly DependencyProperty IsReadOnlyProperty;
      private TextArea textArea;
      private TextDocument currentDocument;
      /// <summary>
      /// Holds the current matches; MyDoSearch refills its CurrentResults, and FindNext and
      /// FindPrevious navigate them.
      /// </summary>
      private SearchResultBackgroundRenderer renderer;
      private TextBox searchTextBox;
      private SearchPanelAdorner adorner;
      /// <summary>
      /// Stays null until a pattern-related property first changes; Replace then returns false and
      /// ReplaceAll does nothing.
      /// </summary>
      private ISearchStrategy strategy;
      /// <summary>
      /// Holds the SelectionRenderer taken out of the text view while the panel is open, so Close
      /// can put it back; null otherwise.
      /// </summary>
      private IBackgroundRenderer selectionRenderer;
      /// <summary>
      /// Shows "No matches found" and pattern errors under the search box. StaysOpen keeps it up
      /// until code closes it: on a window move, when the editor is hidden, or on a search with
      /// results.
      /// </summary>
      private readonly ToolTip messageView = new ToolTip
      {
         Placement = PlacementMode.Bottom,
         StaysOpen = true,
         Focusable = false
      };
      private TextEditor textEditor;

      static SearchAndReplacePanel()
      {
         UseRegexProperty = DependencyProperty.Register("UseRegex", typeof(bool), typeof(SearchAndReplacePanel), new FrameworkPropertyMetadata(false, SearchPatternChangedCallback));
         MatchCaseProperty = DependencyProperty.Register("MatchCase", typeof(bool), typeof(SearchAndReplacePanel), new FrameworkPropertyMetadata(false, SearchPatternChangedCallback));
         WholeWordsProperty = DependencyProperty.Register("WholeWords", typeof(bool), typeof(SearchAndReplacePanel), new FrameworkPropertyMetadata(false, SearchPatternChangedCallback));
         SearchPatternProperty = DependencyProperty.Register("SearchPattern", typeof(string), typeof(SearchAndReplacePanel), new FrameworkPropertyMetadata(string.Empty, SearchPatternChangedCallback));
         // Pushes each new brush straight into the renderer through MarkerBrushChangedCallback.
         MarkerBrushProperty = DependencyProperty.Register("MarkerBrush", typeof(Brush), typeof(SearchAndReplacePanel), new FrameworkPropertyMetadata(Brushes.LightGreen, MarkerBrushChangedCallback));
         // Defaults to null; Replace and ReplaceAll treat null as an empty string.
         ReplaceValueProperty = DependencyProperty.Register("ReplaceValue", typeof(string), typeof(SearchAndReplacePanel), new PropertyMetadata());
         IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SearchAndReplacePanel), new PropertyMetadata(false));
         // Looks up the default style by this type, whose template supplies PART_SearchTextBox.
         FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchAndReplacePanel), new FrameworkPropertyMetadata(typeof(SearchAndReplacePanel)));
      }

      private SearchAndReplacePanel()
      {
      }

      /// <summary>
      /// Set only by Install, after Attach, because the handler is built around both the text area
      /// and the panel.
      /// </summary>
      public SearchInputHandler InputHandler { get; private set; }

      public bool IsReadOnly
      {
         get => (bool)GetValue(IsReadOnlyProperty);
         set => SetValue(IsReadOnlyProperty, value);
      }

      public bool UseRegex
      {
         get => (bool)GetValue(UseRegexProperty);
         set => SetValue(UseRegexProperty, value);
      }

      public bool MatchCase
      {
         get => (bool)GetValue(MatchCaseProperty);
         set => SetValue(MatchCaseProperty, value);
      }

      public bool WholeWords
      {
         get => (bool)GetValue(WholeWordsProperty);
         set => SetValue(WholeWordsProperty, value);
      }

      public string SearchPattern
      {
         get => (string)GetValue(SearchPatternProperty);
         set => SetValue(SearchPatternProperty, value);
      }

      public Brush MarkerBrush
      {
         get => (Brush)GetValue(MarkerBrushProperty);
         set => SetValue(MarkerBrushProperty, value);
      }

      public string ReplaceValue
      {
         get => (string)GetValue(ReplaceValueProperty);
         set => SetValue(ReplaceValueProperty, value);
      }

      /// <summary>
      /// Starts true from Attach; MyDoSearch returns at once while it is true.
      /// </summary>
      public bool IsClosed { get; private set; }

      /// <summary>
      /// When true, Open returns without showing the panel.
      /// </summary>
      public bool DoNotOpen { get; set; }

      public static SearchAndReplacePanel Install(TextEditor editor)
      {
         if (editor == null)
            throw new ArgumentNullException("editor");

         var panel = new SearchAndReplacePanel();
         panel.Attach(editor);
         panel.InputHandler = new SearchInputHandler(editor.TextArea, panel);
         // Nesting the handler in the text area's default input handler lets the search gestures
         // reach the panel.
         editor.TextArea.DefaultInputHandler.NestedInputHandlers.Add(panel.InputHandler);
         return panel;
      }

      public void RegisterCommands(CommandBindingCollection commandBindings)
      {
         InputHandler.RegisterGlobalCommands(commandBindings);
      }

      /// <summary>
      /// Removes the control from the text area.
      /// </summary>
      public void Uninstall()
      {
         // Closes the panel and detaches every document and editor handler before the input
         // handler is removed.
         MyCloseAndRemove();
         textArea.DefaultInputHandler.NestedInputHandlers.Remove(InputHandler);
         var window = this.ParentOfType<Window>();
         if (window != null)
         {
            window.LocationChanged -= ParentWindowOnLocationChanged;
         }
      }

      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();
         // May be null if the template has no such part; Reactivate, MyValidateSearchText and
         // MyStealFocus check for that.
         searchTextBox = Template.FindName("PART_SearchTextBox", this) as TextBox;
         var window = this.ParentOfType<Window>();
         if (window != null)
         {
            // A moved window would leave the open tooltip floating at its old screen position, so
            // ParentWindowOnLocationChanged closes it; Uninstall removes this subscription.
            window.LocationChanged += ParentWindowOnLocationChanged;
         }
      }

      public void Reactivate()
      {
         if (searchTextBox == null)
            return;

         searchTextBox.Focus();
         searchTextBox.SelectAll();
      }

      /// <summary>
      /// Replaces the first match at or after the selection's earlier end. When called through the
      /// Replace command, CanExecuteReplaceCommand has already required the selection to equal a
      /// match. For example, with "foo" selected at 10–13 and ReplaceValue "barbaz", the caret
      /// lands at 16, and MyDoSearch(true) selects the next match from there.
      /// </summary>
      public bool Replace()
      {
         var selection = textArea.Selection;
         if (selection == null || selection.IsEmpty)
            return false;

         var minPosition = GetMinPosition(selection.StartPosition, selection.EndPosition);
         var startOffset = currentDocument.GetOffset(minPosition.Location);
         var result = strategy?.FindNext(currentDocument, startOffset, textEditor.Document.TextLength) as SearchResult;
         if (result == null)
            return false;

         var newValue = ReplaceValue ?? string.Empty;
         var replaceWith = result.ReplaceWith(newValue);
         // Runs the replacement and the caret move inside one change block on the document.
         using (textEditor.DeclareChangeBlock())
         {
            currentDocument.Replace(result, replaceWith);
            var offset = result.StartOffset + replaceWith.Length;
            textEditor.CaretOffset = offset;
         }
         MyDoSearch(true);
         return true;
      }

      /// <summary>
      /// Scans from offset 0 and replaces each match in turn until the strategy finds no more,
      /// resuming after each replacement rather than searching the original text once.
      /// </summary>
      public void ReplaceAll()
      {
         if (strategy == null)
            return;

         bool didReplaceCausingChange = false;
         SearchResult nextResult;
         var startOffset = 0;
         while ((nextResult = strategy.FindNext(currentDocument, startOffset, currentDocument.TextLength) as SearchResult) != null)
         {
            using (textEditor.DeclareChangeBlock())
            {
               var newValue = ReplaceValue ?? string.Empty;
               var replaceWith = nextResult.ReplaceWith(newValue);
               using (textEditor.DeclareChangeBlock())
               {
                  textArea.Document.Replace(nextResult, replaceWith);
                  // Advances one character when both the match and the replacement are empty, so a
                  // zero-length match cannot be found at the same offset forever. Starting past
                  // the inserted text also keeps it from being searched again: replacing "a" with
                  // "aa" at offset 5 resumes at 7.
                  startOffset = nextResult.StartOffset + (replaceWith.Length == 0 && nextResult.Length == 0 ? 1 : replaceWith.Length);
               }
               didReplaceCausingChange = true;
            }
         }
         // Searches again only when something changed; that search also selects the first match
         // after the caret.
         if (didReplaceCausingChange)
         {
            MyDoSearch(true);
         }
      }

      /// <summary>
      /// The +1 skips a match that starts exactly at the caret, which is where MySelectResult
      /// leaves it. With matches at 10 and 25 and the caret at 10, this selects 25; past the last
      /// match it wraps to the first.
      /// </summary>
      public void FindNext()
      {
         var result = renderer.CurrentResults.FindFirstSegmentWithStartAfter(textArea.Caret.Offset + 1) ?? renderer.CurrentResults.FirstSegment;
         if (result != null)
         {
            MySelectResult(result);
         }
      }

      /// <summary>
      /// Finds the first match starting at or after the caret, then steps back one. With matches at
      /// 5, 10 and 25: a caret at 10 selects 5, a caret at 3 wraps to 25, and a caret at 30 finds
      /// nothing and falls back to 25.
      /// </summary>
      public void FindPrevious()
      {
         var result = renderer.CurrentResults.FindFirstSegmentWithStartAfter(textArea.Caret.Offset);
         if (result != null)
         {
            result = renderer.CurrentResults.GetPreviousSegment(result);
         }
         if (result == null)
         {
            result = renderer.CurrentResults.LastSegment;
         }
         if (result != null)
         {
            MySelectResult(result);
         }
      }

      /// <summary>
      /// Closes the control and sets the <see cref="IsClosed"/> property to true. Unlike <see cref="Uninstall"/> the control remains in the text area.
      /// </summary>
      public void Close()
      {
         // Read before the adorner is removed, since removing it takes the focused search box out
         // of the tree.
         var hasKeyboardFocus = IsKeyboardFocusWithin;

         var layer = AdornerLayer.GetAdornerLayer(textArea);
         if (layer != null)
            layer.Remove(adorner);

         this.messageView.IsOpen = false;
         if (selectionRenderer != null)
         {
            // Restores the selection renderer that Open removed.
            textArea.TextView.BackgroundRenderers.Add(selectionRenderer);
            selectionRenderer = null;
         }
         textArea.TextView.BackgroundRenderers.Remove(renderer);

         if (hasKeyboardFocus)
         {
            textArea.Focus();
         }
         IsClosed = true;
         // Clearing the results leaves FindNext and FindPrevious with nothing to select until the
         // panel opens again.
         renderer.CurrentResults.Clear();
      }

      /// <summary>
      /// Opens the SearchPanel and sets the <see cref="IsClosed"/> property to false.
      /// </summary>
      public void Open()
      {
         if (DoNotOpen)
            return;

         // If the panel is already open, this only moves focus back to the search box.
         if (!IsClosed)
         {
            // ContextIdle priority defers the focus change until pending layout and input have
            // run.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(MyStealFocus));
            return;
         }

         var layer = AdornerLayer.GetAdornerLayer(textArea);
         if (layer != null)
            layer.Add(adorner);

         // The selection renderer is kept out of the text view while the panel is open; Close adds
         // it back.
         selectionRenderer = textArea.TextView.BackgroundRenderers.OfType<JsEditor.SelectionRenderer>().FirstOrDefault();
         if (selectionRenderer != null)
         {
            textArea.TextView.BackgroundRenderers.Remove(selectionRenderer);
         }

         textArea.TextView.BackgroundRenderers.Add(renderer);

         IsReadOnly = textEditor.IsReadOnly;
         IsClosed = false;

         // Removing the handler before adding it keeps repeated Open calls from subscribing twice.
         textEditor.DocumentChanged -= TextArea_DocumentChanged;
         textEditor.DocumentChanged += TextArea_DocumentChanged;

         if (currentDocument != null)
         {
            currentDocument.TextChanged -= TextArea_Document_TextChanged;
            currentDocument.TextChanged += TextArea_Document_TextChanged;
         }

         // Refreshes the highlights without moving the user's selection.
         MyDoSearch(false);
         Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(MyStealFocus));
      }

      internal void Attach(TextEditor newTextEditor)
      {
         this.renderer = new SearchResultBackgroundRenderer();
         this.textEditor = newTextEditor;
         this.textArea = newTextEditor.TextArea;
         adorner = new SearchPanelAdorner(textArea, this);
         // Lets the template bind directly to the panel's own dependency properties.
         DataContext = this;

         currentDocument = newTextEditor.Document;
         if (currentDocument != null)
         {
            currentDocument.TextChanged -= TextArea_Document_TextChanged;
            currentDocument.TextChanged += TextArea_Document_TextChanged;
         }

         newTextEditor.Unloaded += EditorOnUnloaded;
         newTextEditor.IsVisibleChanged += NewTextEditorOnIsVisibleChanged;
         newTextEditor.DocumentChanged -= TextArea_DocumentChanged;
         newTextEditor.DocumentChanged += TextArea_DocumentChanged;
         this.KeyDown -= SearchLayerKeyDown;
         this.KeyDown += SearchLayerKeyDown;

         CommandBindings.Add(new CommandBinding(ICSharpCode.AvalonEdit.Search.SearchCommands.FindNext, (_,_) => FindNext()));
         CommandBindings.Add(new CommandBinding(ICSharpCode.AvalonEdit.Search.SearchCommands.FindPrevious, (_, _) => FindPrevious()));
         CommandBindings.Add(new CommandBinding(ICSharpCode.AvalonEdit.Search.SearchCommands.CloseSearchPanel, (_, _) => Close()));
         // Replace needs the selection to equal a match and a writable editor; ReplaceAll needs
         // only a writable editor.
         CommandBindings.Add(new CommandBinding(ReplaceCommands.Replace, (_, _) => Replace(), CanExecuteReplaceCommand));
         CommandBindings.Add(new CommandBinding(ReplaceCommands.ReplaceAll, (_, _) => ReplaceAll(), CanExecuteCommand));

         // The panel starts hidden until Open is called.
         IsClosed = true;
      }

      #region Eventhandling for document changes

      private void ParentWindowOnLocationChanged(object sender, EventArgs e)
      {
         if (messageView.IsOpen)
         {
            messageView.IsOpen = false;
         }
      }

      private void NewTextEditorOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         if (!(bool) e.NewValue)
         {
            messageView.IsOpen = false;
         }
      }

      /// <summary>
      /// Detaches the panel when the editor leaves the visual tree.
      /// </summary>
      private void EditorOnUnloaded(object sender, RoutedEventArgs routedEventArgs)
      {
         Uninstall();
      }

      /// <summary>
      /// Disables the editing commands while the editor is read-only.
      /// </summary>
      private void CanExecuteCommand(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
      {
         canExecuteRoutedEventArgs.CanExecute = !textEditor.IsReadOnly;
      }

      /// <summary>
      /// Enables Replace only when the current selection is exactly one match.
      /// </summary>
      private void CanExecuteReplaceCommand(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
      {
         CanExecuteCommand(sender, canExecuteRoutedEventArgs);
         if (canExecuteRoutedEventArgs.CanExecute)
         {
            canExecuteRoutedEventArgs.CanExecute = false;
            var document = textArea.Document;
            if (document == null)
               return;

            var selection = textArea.Selection;
            if (selection != null && !selection.IsEmpty)
            {
               TextViewPosition minPosition = GetMinPosition(selection.StartPosition, selection.EndPosition);
               int startOffset = document.GetOffset(minPosition.Location);
               // Searching only selection.Length characters from the start forces any match to lie
               // inside the selection. With "foo" selected at 10–13, pattern "foo" gives offset 10
               // and length 3, which enables the command; pattern "fo" gives length 2 and leaves
               // it disabled.
               var result = strategy?.FindNext(currentDocument, startOffset, selection.Length);
               if (result == null)
                  return;
               if (result.Offset == startOffset && result.Length == selection.Length)
               {
                  canExecuteRoutedEventArgs.CanExecute = true;
               }
            }
         }
      }

      /// <summary>
      /// Moves the TextChanged subscription from the old document to the new one, then refreshes
      /// the results.
      /// </summary>
      private void TextArea_DocumentChanged(object sender, EventArgs e)
      {
         if (currentDocument != null)
         {
            currentDocument.TextChanged -= TextArea_Document_TextChanged;
         }

         currentDocument = textArea.Document;
         if (currentDocument != null)
         {
            currentDocument.TextChanged += TextArea_Document_TextChanged;
            MyDoSearch(false);
         }
      }

      private void TextArea_Document_TextChanged(object sender, EventArgs e)
      {
         MyDoSearch(false);
      }

      private void SearchLayerKeyDown(object sender, KeyEventArgs e)
      {
         switch (e.Key)
         {
            case Key.Escape:
               e.Handled = true;
               Close();
               break;

            // Enter moves to the next match and Shift+Enter to the previous one. After that, the
            // first validation error on the search box, if any, is shown in the tooltip.
            case Key.Return:
               e.Handled = true;
               if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                  FindPrevious();
               else
                  FindNext();
               
               if (searchTextBox == null)
                  break;

               var error = ClearValidationErrors.GetErrors(searchTextBox).FirstOrDefault();
               if (error is null)  break;

               // Prefixes the error text with a localized error label.
               messageView.Content = Strings.StringError.AppendColon(true) + error.ErrorContent?.ToString() ;
               messageView.PlacementTarget = searchTextBox;
               messageView.IsOpen = true;
               break;
         }
      }

      #endregion

      #region PropertyChanged callbacks

      private static void MarkerBrushChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (d is SearchAndReplacePanel panel)
         {
            panel.renderer.MarkerBrush = (Brush)e.NewValue;
         }
      }

      /// <summary>
      /// MyValidateSearchText turns a SearchPatternException into a validation error on the search
      /// box. The second MyUpdateSearch runs even when validation returned early for lack of a text
      /// box or binding, and any exception it throws is discarded so it does not escape the
      /// property setter.
      /// </summary>
      private static void SearchPatternChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (d is SearchAndReplacePanel panel)
         {
            panel.MyValidateSearchText();
            try
            {
               panel.MyUpdateSearch();
            }
            catch { }

            // Returns focus to the search box after every option or pattern change.
            panel.MyStealFocus();
         }
      }

      #endregion

      #region Private methods

      /// <summary>
      /// Closes a tooltip left over from a search that had results, then builds the strategy.
      /// MatchCase is inverted because the factory takes an ignore-case flag.
      /// </summary>
      private void MyUpdateSearch()
      {
         if (renderer.CurrentResults.Any())
         {
            messageView.IsOpen = false;
         }

         strategy = SearchStrategyFactory.Create(SearchPattern ?? string.Empty, !MatchCase, WholeWords, UseRegex ? SearchMode.RegEx : SearchMode.Normal);

         MyDoSearch(true);
      }

      /// <summary>
      /// Clears any earlier error and rebuilds the strategy. If the pattern is rejected, it marks
      /// the binding invalid under its first validation rule, so the binding must declare at least
      /// one rule.
      /// </summary>
      private void MyValidateSearchText()
      {
         if (searchTextBox == null)
            return;

         var bindingExpression = searchTextBox.GetBindingExpression(TextBox.TextProperty);
         if (bindingExpression == null)
            return;

         try
         {
            ClearValidationErrors.ClearInvalid(bindingExpression);
            MyUpdateSearch();
         }
         catch (SearchPatternException searchPatternException)
         {
            var error = new ValidationError(bindingExpression.ParentBinding.ValidationRules[0], bindingExpression, searchPatternException.Message, searchPatternException);
            ClearValidationErrors.MarkInvalid(bindingExpression, error);
         }
      }

      private void MyCloseAndRemove()
      {
         // Close runs first, so the text view gets its renderers back before the handlers are
         // detached.
         Close();
         textArea.DocumentChanged -= TextArea_DocumentChanged;
         if (currentDocument != null)
         {
            currentDocument.TextChanged -= TextArea_Document_TextChanged;
         }

         textEditor.Unloaded -= EditorOnUnloaded;
         textEditor.IsVisibleChanged -= NewTextEditorOnIsVisibleChanged;
      }

      /// <summary>
      /// Clears the results and, for a non-empty pattern, collects every match in the whole
      /// document. With changeSelection, it selects only the first match starting at or after the
      /// caret's earlier position: with the caret at 12 and matches at 5, 20 and 30, it selects 20.
      /// If no match starts after the caret, nothing is selected.
      /// </summary>
      private void MyDoSearch(bool changeSelection)
      {
         if (IsClosed)
         {
            return;
         }

         renderer.CurrentResults.Clear();
         if (!string.IsNullOrEmpty(SearchPattern) && strategy != null)
         {
            // Read before ClearSelection, so that clearing the selection cannot affect which match
            // counts as being after the caret.
            int startOffset = textArea.Caret.Offset;
            if (changeSelection)
            {
               textArea.ClearSelection();
            }

            foreach (var result in strategy.FindAll(textArea.Document, 0, textArea.Document.TextLength).OfType<SearchResult>())
            {
               if (changeSelection && result.StartOffset >= startOffset)
               {
                  MySelectResult(result);
                  changeSelection = false;
               }
               renderer.CurrentResults.Add(result);
            }

            // An empty pattern skips this block, so the tooltip keeps whatever state it had.
            if (!renderer.CurrentResults.Any())
            {
               messageView.IsOpen = true;
               messageView.Content = "No matches found";
               messageView.PlacementTarget = searchTextBox;
                  
            }
            else
            {
               messageView.IsOpen = false;
            }
         }

         // Redraws the highlight layer even when the results were only cleared.
         textArea.TextView.InvalidateLayer(KnownLayer.Selection);
      }

      /// <summary>
      /// Puts the caret at the match start; FindNext depends on this to skip the current match.
      /// </summary>
      private void MySelectResult(SearchResult result)
      {
         textArea.Caret.Offset = result.StartOffset;
         textArea.Selection = Selection.Create(textArea, result.StartOffset, result.EndOffset);
         textArea.Caret.BringCaretToView();
         textArea.Caret.Show();
      }

      private void MyStealFocus()
      {
         if (searchTextBox != null)
         {
            searchTextBox.Focus();
            Keyboard.Focus(searchTextBox);
         }
      }

      /// <summary>
      /// A selection made backwards has its start after its end; this returns the earlier of the
      /// two positions, and positionA on a tie.
      /// </summary>
      private TextViewPosition GetMinPosition(TextViewPosition positionA, TextViewPosition positionB)
      {
         if (positionB.Location < positionA.Location)
         {
            return positionB;
         }
         return positionA;
      }
      #endregion
   }
}
