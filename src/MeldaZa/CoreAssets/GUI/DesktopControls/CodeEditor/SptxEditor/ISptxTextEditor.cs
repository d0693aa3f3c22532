using MeldaZa.CoreAssets.GUI.Framework.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ICSharpCode.AvalonEdit.Document;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
    /// <summary>
    /// Error is the zero value, so feedback whose type is never set reads as Error rather than
    /// Debug.
    /// </summary>
    public enum CodeFeedbackType
    {
        Error,
        Debug,
    }

    /// <summary>
    /// Interface for a code editor
    /// </summary>
    public interface ISptxTextEditor : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs, when caret has changed
        /// </summary>
        event EventHandler CaretPositionChanged;
        /// <summary>
        /// Occurs, when text has changed
        /// </summary>
        event EventHandler TextChanged;

        /// <summary>
        /// Gets or sets text of editor
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Gets line count of document
        /// </summary>
        int LineCount { get; }

        /// <summary>
        /// current caret offset
        /// </summary>
        int CaretOffset { get; }

        /// <summary>
        /// Gets undo command
        /// </summary>
        DelegateCommand UndoCommand { get; }

        /// <summary>
        /// Gets redo command
        /// </summary>
        DelegateCommand RedoCommand { get; }

        /// <summary>
        /// Gets or sets alla collapse all blocks from document command to commnad
        /// </summary>
        DelegateCommand CollapseAllBlocksCommand { get; }

        /// <summary>
        /// Gets or sets expand all blocks
        /// </summary>
        DelegateCommand ExpandAllBlocksCommand { get; }

        /// <summary>
        /// Gets or sets find and replace command 
        /// </summary>
        DelegateCommand FindAndReplaceCommand { get; }

        /// <summary>
        /// Gets or sets refactor current output code
        /// </summary>
        DelegateCommand ReformatCommand { get; set; }

        /// <summary>
        /// Gets a value indicating whether check if the properties executes undo action
        /// </summary>
        bool IsExecutingUndo { get; }

        /// <summary>
        /// Gets a value indicating whether check if the properties executes redo action
        /// </summary>
        bool IsExecutingRedo { get; }

        /// <summary>
        /// Gets code feedback track items
        /// </summary>
        CustomObservableCollection<CodeTreeNode> CodeTreeItems { get; }

        /// <summary>
        /// Gets current line by cursors offset
        /// </summary>
        /// <returns>the current line from given offset</returns>
        DocumentLine GetLineByCaretOffset();

        /// <summary>
        /// Sets the text of the editor
        /// </summary>
        /// <param name="text">Text to set</param>
        /// <param name="clearStack">A value indicating whether clear the undo stack or not</param>
        void SetText(string text, bool clearStack = true);

        /// <summary>
        /// Initialize display of given code feedback
        /// </summary>
        /// <param name="codeFeedback">List of error information</param>
        void InitializeErrorDisplay(IList<CodeFeedbackInfo> codeFeedback);

        /// <summary>
        /// Apply changes to all commands
        /// </summary>
        void InvalidateCommands();

        /// <summary>
        /// Add highlighting for all given keywords
        /// </summary>
        /// <param name="keyWords">list of keywords</param>
        void AddKeyWordsHighlighting(List<MemberName> keyWords);

        /// <summary>
        /// Redraw the code evaluation result visual in the margin
        /// </summary>
        void Redraw();

        /// <summary>
        /// Scroll editor to a specific line
        /// </summary>
        /// <param name="line">line to scroll to</param>
        void ScrollToLine(int line);

        /// <summary>
        /// Scroll editor to a specific location
        /// </summary>
        /// <param name="line">line to scroll to</param>
        /// <param name="column">column to scroll to</param>
        void ScrollTo(int line, int column);

        /// <summary>
        /// Scroll editor to a specific location and extend selection to produce a highlight
        /// </summary>
        /// <param name="line">line to scroll to</param>
        /// <param name="column">column to scroll to</param>
        void ScrollToExt(int line, int column);

        /// <summary>
        /// Set focus on editor
        /// </summary>
        /// <returns>true if focus has been set to the editor control</returns>
        bool Focus();

        /// <summary>
        /// Update the text of the editor control, prevent redrawing the result state
        /// </summary>
        /// <param name="text">text to be set</param>
        void UpdateText(string text);
    }
}
