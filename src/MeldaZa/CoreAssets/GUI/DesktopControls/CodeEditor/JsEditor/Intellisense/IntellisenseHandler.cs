/*
 * Drives code insight for a JavaScript editor through three popups fed by one documentation
 * provider: a completion list, a method insight window for the call at the caret, and a hover
 * tooltip. The host forwards typed text, navigation keys and mouse hover to the public Handle and
 * Process methods. Trigger characters go to HandleCompletion, and when that declines,
 * HandleMethodInsights looks up the call under the caret. Each lookup starts with GetContext,
 * which asks CodeInfoProvider for the expression at a position and rebuilds the lazy completion
 * list. Showing the tooltip closes the other two popups, and showing insights closes the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;
using Logging2;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Commands;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    public sealed class IntellisenseHandler
    {
        private readonly CodeTextEditor textEditor;
        private readonly IDocumentationProvider documentationProvider;
        private readonly ToolTip mouseHoverTooltip;
        /// <summary>
        /// Name of the member whose documentation the hover tooltip shows; null while it is closed,
        /// and compared with the selected text in HandleMouseHoverStopped.
        /// </summary>
        private string mouseHoverMemberName;
        private CodeCompletionWindow completionWindow;
        /// <summary>
        /// Replaced on every GetContext call; the list is only built when Value is first read, by
        /// an existing completion window or in HandleCompletion.
        /// </summary>
        private Lazy<List<ICompletionData>> completionSource;
        private CodeInsightWindow insightWindow;
        /// <summary>
        /// Caret position from an earlier event, used by Caret_PositionChanged to tell whether the
        /// caret stayed on the same visual row.
        /// </summary>
        private Point? visualLocation;
        /// <summary>
        /// One instance is handed to every CompletionData item, so rewriting its context and prefix
        /// in HandleCompletion changes what all listed items see.
        /// </summary>
        private readonly CompletionDataInfo completionDataInfo = new CompletionDataInfo();

        /// <summary>
        /// Hooks mouse scrolling, caret movement and the Ctrl+Space command on the editor; the
        /// binding goes into the default input handler, which must be a TextAreaInputHandler or the
        /// cast throws.
        /// </summary>
        public IntellisenseHandler(CodeTextEditor textEditor, IDocumentationProvider documentationProvider)
        {
            this.textEditor = textEditor ?? throw new ArgumentNullException(nameof(textEditor));
            this.documentationProvider = documentationProvider ?? throw new ArgumentNullException(nameof(documentationProvider));
            this.mouseHoverTooltip = new ToolTip();
            this.textEditor.MouseScrollingUp += this.TextEditor_MouseScrollingUp;
            this.textEditor.MouseScrollingDown += this.TextEditor_MouseScrollingDown;
            this.textEditor.TextArea.Caret.PositionChanged += this.Caret_PositionChanged;
            DocumentationUiBuilder.ApplyDocumentationUiOptions(this.mouseHoverTooltip, false);
            ((TextAreaInputHandler)this.textEditor.TextArea.DefaultInputHandler).CommandBindings.Add(new CommandBinding(
                CodeTextEditorCommands.CtrlSpaceCompletion, this.ExecutedControlSpaceCompletionCommand,
                this.CanExecuteCtrlSpaceCompletion));
        }

        /// <summary>
        /// May stay null; GetContext then returns null and only rebuilds the completion source.
        /// </summary>
        public ICodeInfoProvider CodeInfoProvider { get; set; }

        public bool IsTooltipOpen => this.mouseHoverTooltip is { IsOpen: true };

        /// <summary>
        /// Returns false without showing anything when the caret is in a comment; otherwise
        /// completion runs in explicit mode, which also works inside string literals.
        /// </summary>
        public bool HandleControlSpace() => !EditorHelper.IsCaretInComment(this.textEditor) && this.HandleCompletion(true);

        /// <summary>
        /// With a position, asks the provider for the expression there and returns it; with none,
        /// only refreshes the provider's local members and returns null. Both branches rebuild the
        /// completion source, so every lookup discards the cached list and, if a completion window
        /// exists, builds the new one at once.
        /// </summary>
        public LabelExpressionInfo GetContext(TextViewPosition? pos, bool aggressiveSearch)
        {
            if (pos is { } position)
            {
                LabelExpressionInfo? retVal = this.CodeInfoProvider?.GetAndUpdateCurrentContextInfo(position, aggressiveSearch);
                this.UpdateCompletionSource();
                return retVal;
            }

            this.CodeInfoProvider?.UpdateLocalMembers();
            this.UpdateCompletionSource();
            return null;
        }

        public void HandleMouseHover(MouseEventArgs mouseEventArgs)
        {
            if (!this.textEditor.ShowInsightWindow)
                return;
            try
            {
                TextArea area = this.textEditor.TextArea;

                // Mouse coordinates are relative to the visible viewport; adding ScrollOffset
                // turns them into text view coordinates. GetPositionFloor gives null away from
                // text, and a null position shows nothing.
                TextViewPosition? pos = area.TextView.GetPositionFloor(mouseEventArgs.GetPosition(area.TextView) + area.TextView.ScrollOffset);

                LabelExpressionInfo? context = this.GetContext(pos, false);
                this.ShowInsightsTooltip(pos, context?.FullName, context?.ParameterIndex);
            }
            catch (Exception)
            {
                // Any failure while resolving the hover closes the tooltip instead of escaping the
                // mouse event.
                this.HandleMouseHoverStopped(mouseEventArgs);
            }
        }

        public void HandleMouseHoverStopped(MouseEventArgs mouseEventArgs)
        {
            // Keeps the tooltip open while a single-line selection names the hovered member, e.g.
            // "foo" selected while hovering "foo". With no selection and no hovered member both
            // sides are null, Equals is true, and the method also returns early.
            if (string.Equals(this.GetSelectedMember()?.Name, this.mouseHoverMemberName))
                return;
            this.CloseHoverTooltip();
            // A null event is accepted; only a real one is marked handled.
            if (mouseEventArgs is not null)
                mouseEventArgs.Handled = true;
        }

        /// <summary>
        /// A freshly created window is Collapsed right after Show, so it does not count as open
        /// until it is Visible again.
        /// </summary>
        public bool IsCompletionWindowOpened() => this.completionWindow is { Visibility: Visibility.Visible };

        public void Close()
        {
            this.CloseCompletionWindow();
            this.CloseHoverTooltip();
            this.CloseInsightsWindow();
        }

        public void ProcessTextEntering(object sender, TextCompositionEventArgs e) { }

        public void ProcessTextEntered(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            // Errors are logged and swallowed so a failed lookup never interrupts typing.
            try
            {
                char currentChar = textCompositionEventArgs.Text[0];
                // Enter ends the current expression, so both popups close before the new line is
                // handled.
                if (currentChar == '\r' || currentChar == '\n')
                {
                    this.CloseCompletionWindow();
                    this.CloseInsightsWindow();
                }
                if (textCompositionEventArgs.Text is not null && textCompositionEventArgs.Text.Length > 0)
                {
                    // Completion and insights are skipped inside comments, on digits, while Ctrl
                    // is held, and while a variable declaration is typed.
                    if (!EditorHelper.IsCaretInComment(this.textEditor) &&
                        !char.IsDigit(currentChar) &&
                        !EditorHelper.IsControlKeyPressed() &&
                        !EditorHelper.IsVariableDeclaration(this.textEditor))
                    {
                        // A trigger character opens completion; when completion declines (an
                        // automatic trigger inside a string literal), method insights are tried
                        // instead. Any other character only refreshes insights.
                        if (EditorHelper.IsIntellisenseTriggerKeyPressed(currentChar) && this.HandleCompletion(false))
                            return;

                        this.HandleMethodInsights();
                    }
                }
            } catch (Exception ex) { LogService.LogError2(ex); }
        }

        public void HandleNavigationKeys(KeyEventArgs eventArgs)
        {
            try
            {
                Key key = eventArgs.Key;
                // While the completion list is visible, nothing here reacts to navigation keys.
                if (this.IsCompletionWindowOpened())
                    return;
                if (EditorHelper.IsNavigationKey(key))
                {
                    // Up and Down leave the popups alone; any other navigation key closes the
                    // completion window and the hover tooltip.
                    switch (key)
                    {
                        case Key.Up:
                        case Key.Down:
                            break;
                        default:
                            this.CloseCompletionWindow();
                            this.CloseHoverTooltip();
                            break;
                    }
                    // An open insight window is recomputed for the new caret position, so the
                    // highlighted parameter follows the caret, or the window closes once no
                    // documented call is found.
                    if (this.insightWindow is { IsClosed: false })
                        this.HandleMethodInsights();
                }
            }
            catch (Exception ex) { LogService.LogError2(ex); }
        }
        #region region Completion
        /// <summary>
        /// Opens or refreshes the completion window for the caret and returns true; it returns
        /// false only for an automatic trigger inside a string literal while no window is open.
        /// </summary>
        public bool HandleCompletion(bool isControlSpace)
        {
            bool isWindowExist = true;
            LabelExpressionInfo context = this.GetContext(this.textEditor.TextArea.Caret.Position, false);
            // True when the provider found no context or reported a call argument; in both cases a
            // fresh context is cut from the caret's line and replaces the provider's. A provider
            // context outside a call is used as is.
            if (context is not { ParameterIndex: null })
            {
                int offset = this.textEditor.TextArea.Caret.Offset;
                DocumentLine line = this.textEditor.Document.GetLineByOffset(offset);

                string text = this.textEditor.Document.GetText(line);

                int positionInLine = offset - line.Offset;

                string textToLeft = text.Substring(0, positionInLine);
                string textToRight = text.Substring(positionInLine);

                // An odd count of double or single quotes left of the caret means it sits inside a
                // string literal, e.g. alert("ab with the caret at the end has one double quote.
                int numberofQuoteCharacter = textToLeft.Count(a => a == '\"');
                int numberofSingleQuoteCharacter = textToLeft.Count(a => a == '\'');
                if (((numberofQuoteCharacter % 2 == 1) || (numberofSingleQuoteCharacter % 2 == 1)) && !isControlSpace && this.completionWindow is null)
                    return false;

                // Delimiters that end a name; '.' is not among them, so a dotted path such as
                // a.b.c stays one name.
                char[] charactersToFindOffset = new char[] { ' ', ',', '(', ')', '\'', '-', '+', '/', '*', '{', '}' };

                // For the line   foo(bar.ba|z, 1) with the caret at column 12, the last delimiter
                // on the left is '(' at 5, so the name starts at 6 and NameAtCaretPosition is
                // "bar.ba". With no delimiter, LastIndexOfAny gives -1 and the name starts at
                // column 0.
                int completionStartOffset = textToLeft.LastIndexOfAny(charactersToFindOffset) + 1;
                string textInLine = text.Substring(completionStartOffset, positionInLine - completionStartOffset);

                // In the same line the first delimiter to the right is ',' at 1, so FullName is
                // "bar.baz", spanning columns 6 to 13. With no delimiter to the right, -1 is
                // clamped to 0 and FullName ends at the caret.
                int indexOfNextSpace = Math.Max(textToRight.IndexOfAny(charactersToFindOffset), 0);
                string textToRightStartingIndexOfNextSpace = text.Substring(completionStartOffset, positionInLine - completionStartOffset + indexOfNextSpace);

                context = new LabelExpressionInfo
                {
                    FullName = textToRightStartingIndexOfNextSpace,
                    NameAtCaretPosition = textInLine,
                    LineStartOffset = line.Offset,
                    FullNameStartOffset = line.Offset + completionStartOffset,
                    FullNameEndOffset = line.Offset + positionInLine + indexOfNextSpace,
                    ParsedText = text
                };
            }

            // All CompletionData items now see this context; a missing PrefixLength counts as 0,
            // which is always the case for a context cut from the line above.
            completionDataInfo.LabelExpressionInfo = context;
            completionDataInfo.Prefix = context.PrefixLength ?? 0;

            // A closed window is not reused. CloseCompletionWindow first detaches the list-changed
            // handler from the old one, and the new window gets a fixed width of 220, no chrome,
            // and closes when the caret moves back to its start offset.
            if (this.completionWindow is null || this.completionWindow.IsClosed)
            {
                this.CloseCompletionWindow();
                this.completionWindow = new CodeCompletionWindow(this.textEditor)
                {
                    Style = null, 
                    MinHeight = 50,
                    Width = 220,
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    CloseWhenCaretAtBeginning = true,
                };
                this.completionWindow.CompletionList.CurrentCompletionListChanged += this.CompletionList_CurrentCompletionListChanged;
                isWindowExist = false;
            }
            // Without a cached source one is built, which also fills the window; otherwise the
            // cached list is assigned, being built now if it was not read yet.
            if (this.completionSource is null)
                this.UpdateCompletionSource();
            else if (this.completionWindow is not null)
                this.completionWindow.CompletionList.Source = this.completionSource.Value;

            // Set completion start offset and end offset to the full text in the current caret position
            if (context.FullNameStartOffset > 0 && context.ParameterIndex is null)
            {
                // The window's span becomes the whole name, text right of the caret included, e.g.
                // "bar.baz" rather than just "bar.ba". A start offset of 0 leaves the window's own
                // offsets.
                this.completionWindow.StartOffset = context.FullNameStartOffset;
                this.completionWindow.EndOffset = context.FullNameEndOffset;
            }

            // Select the text in the intellisense list at the caret position
            this.completionWindow.CompletionList.SelectItem(context.NameAtCaretPosition ?? string.Empty);
            // A new window is shown once, wired so its closing clears the field, and then
            // collapsed; the list-changed handler shows it again when the filtered list has items.
            if (!isWindowExist)
            {
                this.completionWindow.Show();
                this.completionWindow.Closed += (object sender, EventArgs e) => this.CloseCompletionWindow();
                this.completionWindow.Visibility = Visibility.Collapsed;
            }
            return true;
        }

        /// <summary>
        /// The lazy list wraps every member the provider documents as a CompletionData that shares
        /// completionDataInfo, sorted by display text. Assigning Value to an existing window forces
        /// that build right away.
        /// </summary>
        public void UpdateCompletionSource()
        {
            this.completionSource = new Lazy<List<ICompletionData>>(() =>
                this.documentationProvider.GetMembersDocumentation()
                    .Select(a => (ICompletionData)new CompletionData(a, this.textEditor, this.completionDataInfo))
                    .OrderBy(a => a.Text)
                    .ToList());
            if (this.completionWindow is not null)
                this.completionWindow.CompletionList.Source = this.completionSource.Value;
        }
        #region Events

        /// <summary>
        /// Moves the insight window with the caret only when a location was recorded and the
        /// caret's line-bottom Y matches it within 0.001, meaning the caret stayed on the same
        /// visual row; failures are logged as warnings.
        /// </summary>
        private void Caret_PositionChanged(object sender, EventArgs e)
        {
            try
            {
                TextViewPosition insightPosition = this.textEditor.TextArea.Caret.Position;
                var newLocation = this.textEditor.TextArea.TextView.GetVisualPosition(insightPosition, VisualYPosition.LineBottom);
                if (this.visualLocation.HasValue)
                {
                    if (Math.Abs(newLocation.Y - this.visualLocation.Value.Y) <= 0.001)
                    {
                        this.visualLocation = newLocation;
                        this.insightWindow.SetPosition(this.textEditor.TextArea.Caret.Position);
                    }
                }
            }
            catch (Exception exception) { LogService.LogWarning("Could not fix insights position", exception); }
        }

        /// <summary>
        /// The command is always enabled. Unlike HandleControlSpace, running it does not skip
        /// comments.
        /// </summary>
        private void CanExecuteCtrlSpaceCompletion(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = true;
        private void ExecutedControlSpaceCompletionCommand(object sender, ExecutedRoutedEventArgs e) => this.HandleCompletion(true);

        /// <summary>
        /// While the hover tooltip is open the wheel event is consumed, and the tooltip's scroll
        /// viewer moves by 10 units per event. The cast relies on CreateInsightContent producing a
        /// FlowDocumentScrollViewer.
        /// </summary>
        private void TextEditor_MouseScrollingDown(object sender, MouseEventArgs e)
        {
            if (this.IsTooltipOpen)
            {
                e.Handled = true;
                if (this.mouseHoverTooltip is not null && this.mouseHoverTooltip.Content is not null)
                {
                    var scrollViewer = this.FindScrollViewer((FlowDocumentScrollViewer)this.mouseHoverTooltip.Content);
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 10);
                }
                else if (this.completionWindow is not null && this.completionWindow.ItemTooltip is not null && this.completionWindow.ItemTooltip.Content is not null)
                {
                    var scrollViewer = this.FindScrollViewer((FlowDocumentScrollViewer)this.completionWindow.ItemTooltip.Content);
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 10);
                }
            }
        }

        /// <summary>
        /// Same as the scrolling-down handler, with the offset moved by +10 instead of -10.
        /// </summary>
        private void TextEditor_MouseScrollingUp(object sender, MouseEventArgs e)
        {
            if (this.IsTooltipOpen)
            {
                e.Handled = true;
                if (this.mouseHoverTooltip.Content is not null)
                {
                    var scrollViewer = this.FindScrollViewer((FlowDocumentScrollViewer)this.mouseHoverTooltip.Content);
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 10);
                }
                else if (this.completionWindow is not null && this.completionWindow.ItemTooltip is not null && this.completionWindow.ItemTooltip.Content is not null)
                {
                    var scrollViewer = this.FindScrollViewer((FlowDocumentScrollViewer)this.completionWindow.ItemTooltip.Content);
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 10);
                }
            }
        }

        /// <summary>
        /// Sender is the filtered list. With items, a window that is not closed becomes Visible if
        /// Hidden, or else has Show called; with none, it is hidden, closed and dropped, so the
        /// next trigger builds a new one.
        /// </summary>
        private void CompletionList_CurrentCompletionListChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var completionListData = sender as System.Collections.ObjectModel.ObservableCollection<ICompletionData>;
            if (this.completionWindow is null)
                return;
            if (completionListData is not null && completionListData.Any())
            {
                if (!this.completionWindow.IsClosed)
                {
                    if (this.completionWindow.Visibility == Visibility.Hidden)
                        this.completionWindow.Visibility = Visibility.Visible;
                    else
                        this.completionWindow.Show();
                }
            }
            else
            {
                this.completionWindow.Visibility = Visibility.Hidden;
                this.completionWindow.Close();
                this.completionWindow = null;
            }
        }

        #endregion
        #endregion
        #region Tooltip
        /// <summary>
        /// Only a non-empty selection within one line is looked up, by its exact text; anything
        /// else gives null.
        /// </summary>
        private MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation.MemberDocumentation GetSelectedMember()
        {
            if (!this.textEditor.TextArea.Selection.IsEmpty)
            {
                Selection selection = this.textEditor.TextArea.Selection;
                if (selection.StartPosition.Line == selection.EndPosition.Line)
                {
                    string selectedText = selection.GetText();
                    return this.documentationProvider.GetByName(selectedText);
                }
            }
            return null;
        }

        /// <summary>
        /// Shows nothing unless the name is non-blank, a position exists and the provider documents
        /// the name. Opening records the hovered name and closes the insight and completion
        /// windows, leaving the tooltip as the only popup.
        /// </summary>
        private void ShowInsightsTooltip(TextViewPosition? position, string? memberName, int? parameterIndex = default)
        {
            if (!string.IsNullOrWhiteSpace(memberName) && position is not null)
            {
                MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation.MemberDocumentation memberDocumentation = this.documentationProvider.GetByName(memberName);
                if (memberDocumentation is not null)
                {
                    FlowDocumentScrollViewer content = this.CreateInsightContent(memberDocumentation, parameterIndex);
                    if (content is not null)
                    {
                        this.mouseHoverMemberName = memberName;
                        this.CloseInsightsWindow();
                        this.CloseCompletionWindow();
                        this.mouseHoverTooltip.Content = content;
                        this.mouseHoverTooltip.IsOpen = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the name stops HandleMouseHoverStopped from matching a selection against a
        /// tooltip that is closed.
        /// </summary>
        private void CloseHoverTooltip()
        {
            this.mouseHoverMemberName = null;
            this.mouseHoverTooltip.IsOpen = false;
        }
        #endregion
        #region CaretOffset
        /// <summary>
        /// The handler is detached first so closing or emptying the list does not re-enter
        /// CompletionList_CurrentCompletionListChanged. Close is skipped for a window already
        /// closing or closed, as when this runs from the window's own Closed handler.
        /// </summary>
        private void CloseCompletionWindow()
        {
            if (this.completionWindow is not null)
            {
                this.completionWindow.CompletionList.CurrentCompletionListChanged -= this.CompletionList_CurrentCompletionListChanged;
                this.completionWindow.CompletionList.ListBox.ItemsSource = null;
                if (!this.completionWindow.IsClosing && !this.completionWindow.IsClosed)
                    this.completionWindow.Close();
                this.completionWindow = null;
            }
        }
        /// <summary>
        /// Returns null for missing documentation, which callers treat as a reason to close their
        /// popup; the built FlowDocument is wrapped in a FlowDocumentScrollViewer.
        /// </summary>
        private FlowDocumentScrollViewer CreateInsightContent(MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation.MemberDocumentation memberDocumentation, int? parameterIndex, string errorMessage = null)
        {
            if (memberDocumentation == null)
                return null;
            FlowDocument documentation = DocumentationUiBuilder.Build(memberDocumentation, parameterIndex, errorMessage);
            return DocumentationUiBuilder.WrapInScrollViewer(documentation);
        }

        /// <summary>
        /// Hands the work to LayoutHelper.BeginInvokeOnApplicationThread instead of running it
        /// inline; an exception there is written to the console, not to the log.
        /// </summary>
        private void ShowInsightWindow(LabelExpressionInfo contextInfo, object content)
        {
            LayoutHelper.BeginInvokeOnApplicationThread(() =>
            {
                try
                {
                    this.CalculateAndShowInsightWindow(contextInfo, content);
                }
                catch (Exception exception){ Console.WriteLine(exception); }
            });
        }
        /// <summary>
        /// On a wrapped line the column passed to SetPosition counts the wrapped rows that end at
        /// or before the caret. Example: rows of 40, 40 and 20 characters starting at offset 100,
        /// caret at 150: the first row ends at 140, so 40 is counted; the second ends at 180, past
        /// the caret, and stops the loop, giving column 41. An unwrapped line keeps 0 and gets
        /// column 1.
        /// </summary>
        private void CalculateAndShowInsightWindow(LabelExpressionInfo contextInfo, object content)
        {
            int visibleLength = 0;
            int originalLineNumber = contextInfo.DocumentLineNumber;
            VisualLine visualLine = this.textEditor.TextArea.TextView.GetVisualLine(contextInfo.DocumentLineNumber);
            if (visualLine.TextLines.Count() > 1)
            {
                if (!this.textEditor.Document.TryGetLineByNumber(originalLineNumber, out var textLine)) return;
                int firstTextLineStartOffset = textLine.Offset;
                int currentVisualLength = 0;
                foreach (var vLine in visualLine.TextLines)
                {
                    firstTextLineStartOffset += vLine.Length;

                    if (this.textEditor.CaretOffset >= firstTextLineStartOffset)
                        currentVisualLength += vLine.Length;
                    else
                        break;
                }
                visibleLength = currentVisualLength;
            }
            // An open window is reused: its content changes, and its position too when the name
            // offset is not negative.
            if (this.insightWindow is not null && !this.insightWindow.IsClosed)
            {
                if (contextInfo.FullNameStartOffset >= 0)
                    this.insightWindow.SetPosition(contextInfo.DocumentLineNumber, visibleLength + 1);
                this.insightWindow.Content = content;
            }
            else
            {
                // Width NaN sizes the window to its content up to 550, and CloseAutomatically
                // false keeps it up until this class closes it. FindResource throws if the style
                // key is missing.
                this.insightWindow = new CodeInsightWindow(this.textEditor.TextArea)
                {
                    Style = Application.Current.FindResource("CustomInsightWindowStyle") as Style,
                    MinHeight = 50,
                    Width = double.NaN,
                    MaxWidth = 550,
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    Content = content,
                    CloseAutomatically = false,
                };
                if (contextInfo.FullNameStartOffset >= 0)
                    this.insightWindow.SetPosition(contextInfo.DocumentLineNumber, visibleLength + 1);
            }
            this.insightWindow.Visibility = Visibility.Visible;
            this.insightWindow.Show();
        }

        /// <summary>
        /// Looks up documentation for the expression's full name through the provider's
        /// two-argument GetByName, passing null as the second argument.
        /// </summary>
        private MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation.MemberDocumentation FindFunction(LabelExpressionInfo context) => this.documentationProvider.GetByName(context.FullName, (string)null);
        /// <summary>
        /// Uses the aggressive context search, unlike hover and completion. A missing context or an
        /// undocumented name closes the insight window; otherwise the hover tooltip closes and the
        /// window is shown later through the dispatcher.
        /// </summary>
        private void HandleMethodInsights()
        {
            if (!this.textEditor.ShowInsightWindow)
                return;

            LabelExpressionInfo contextInfo = this.GetContext(this.textEditor.TextArea.Caret.Position, true);

            if (contextInfo is null)
            {
                this.CloseInsightsWindow();
                return;
            }

            var memberCompletion = this.FindFunction(contextInfo);

            var content = this.CreateInsightContent(memberCompletion, contextInfo.ParameterIndex);
            if (content is null)
            {
                this.CloseInsightsWindow();
                return;
            }

            this.CloseHoverTooltip();
            this.ShowInsightWindow(contextInfo, content);
        }

        /// <summary>
        /// Dropping the reference makes the next insight build a new window.
        /// </summary>
        private void CloseInsightsWindow()
        {
            if (this.insightWindow is not null)
            {
                this.insightWindow.Close();
                this.insightWindow = null;
            }
        }
        /// <summary>
        /// Expects the viewer's first child's first child to be a Decorator whose Child is the
        /// ScrollViewer; returns null before the template is applied (no children) or when the tree
        /// has another shape.
        /// </summary>
        private ScrollViewer FindScrollViewer(FlowDocumentScrollViewer flowDocumentScrollViewer)
        {
            if (VisualTreeHelper.GetChildrenCount(flowDocumentScrollViewer) == 0)
                return null;
            DependencyObject child = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(flowDocumentScrollViewer, 0), 0);
            if (child is not null)
                return (child as System.Windows.Controls.Decorator)?.Child as ScrollViewer;
            return null;
        }
        #endregion
    }
}
