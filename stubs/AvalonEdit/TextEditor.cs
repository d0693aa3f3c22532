// Stand-in for ICSharpCode.AvalonEdit (namespace root): the TextEditor control over a TextArea and
// a real TextDocument (text, caret, selection, undo/redo, change blocks), its options, the
// TextViewPosition struct and the AvalonEditCommands (tabs-to-spaces does its real work).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
	public struct TextViewPosition
	{
		public TextViewPosition(int line, int column, int visualColumn)
		{
			Line = line;
			Column = column;
			VisualColumn = visualColumn;
		}

		public TextViewPosition(int line, int column)
			: this(line, column, -1)
		{
		}

		public TextViewPosition(TextLocation location, int visualColumn)
			: this(location.Line, location.Column, visualColumn)
		{
		}

		public TextViewPosition(TextLocation location)
			: this(location.Line, location.Column, -1)
		{
		}

		public int Line { get; set; }

		public int Column { get; set; }

		public int VisualColumn { get; set; }

		public TextLocation Location => new TextLocation(Line, Column);
	}

	public class TextEditorOptions
	{
		public bool ConvertTabsToSpaces { get; set; }

		public bool EnableHyperlinks { get; set; } = true;

		public bool EnableTextDragDrop { get; set; } = true;

		public bool EnableVirtualSpace { get; set; }

		public bool HighlightCurrentLine { get; set; }

		public int IndentationSize { get; set; } = 4;
	}

	public static class AvalonEditCommands
	{
		public static readonly RoutedCommand ConvertTabsToSpaces = new RoutedCommand(nameof(ConvertTabsToSpaces), typeof(TextEditor));
	}

	public class TextEditor : Control
	{
		public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register(
			nameof(Document), typeof(TextDocument), typeof(TextEditor), new FrameworkPropertyMetadata(null, OnDocumentChanged));

		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
			nameof(IsReadOnly), typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false));

		public static readonly DependencyProperty SyntaxHighlightingProperty = DependencyProperty.Register(
			nameof(SyntaxHighlighting), typeof(IHighlightingDefinition), typeof(TextEditor), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// Both hover events are registered but never raised here, while AvalonEdit raises them
		/// when the mouse rests over the text and when it moves on.
		/// </summary>
		public static readonly RoutedEvent MouseHoverEvent = EventManager.RegisterRoutedEvent(
			nameof(MouseHover), RoutingStrategy.Bubble, typeof(MouseEventHandler), typeof(TextEditor));

		public static readonly RoutedEvent MouseHoverStoppedEvent = EventManager.RegisterRoutedEvent(
			nameof(MouseHoverStopped), RoutingStrategy.Bubble, typeof(MouseEventHandler), typeof(TextEditor));

		static TextEditor()
		{
			CommandManager.RegisterClassCommandBinding(typeof(TextEditor),
				new CommandBinding(AvalonEditCommands.ConvertTabsToSpaces, OnConvertTabsToSpaces, CanEditDocument));
		}

		public TextEditor()
			: this(new TextArea())
		{
		}

		protected TextEditor(TextArea textArea)
		{
			TextArea = textArea ?? throw new ArgumentNullException(nameof(textArea));
			AddLogicalChild(textArea);
			Options = new TextEditorOptions();
			Document = new TextDocument();
		}

		public event EventHandler DocumentChanged;

		public event EventHandler TextChanged;

		public event MouseEventHandler MouseHover
		{
			add => AddHandler(MouseHoverEvent, value);
			remove => RemoveHandler(MouseHoverEvent, value);
		}

		public event MouseEventHandler MouseHoverStopped
		{
			add => AddHandler(MouseHoverStoppedEvent, value);
			remove => RemoveHandler(MouseHoverStoppedEvent, value);
		}

		public TextArea TextArea { get; }

		public TextEditorOptions Options { get; }

		public TextDocument Document
		{
			get => (TextDocument)GetValue(DocumentProperty);
			set => SetValue(DocumentProperty, value);
		}

		/// <summary>
		/// Here this only blocks the tab conversion command, so typed text is still inserted, while
		/// AvalonEdit also makes the text area reject edits.
		/// </summary>
		public bool IsReadOnly
		{
			get => (bool)GetValue(IsReadOnlyProperty);
			set => SetValue(IsReadOnlyProperty, value);
		}

		/// <summary>
		/// The definition is only stored here, while AvalonEdit installs a colorizer for it.
		/// </summary>
		public IHighlightingDefinition SyntaxHighlighting
		{
			get => (IHighlightingDefinition)GetValue(SyntaxHighlightingProperty);
			set => SetValue(SyntaxHighlightingProperty, value);
		}

		public string Text
		{
			get => Document?.Text ?? string.Empty;
			set
			{
				var document = Document ?? throw new InvalidOperationException("The editor has no document.");
				document.Text = value ?? string.Empty;
				CaretOffset = 0;
				TextArea.ClearSelection();
			}
		}

		public int CaretOffset
		{
			get => TextArea.Caret.Offset;
			set => TextArea.Caret.Offset = value;
		}

		public int SelectionStart => TextArea.Selection.IsEmpty ? TextArea.Caret.Offset : TextArea.Selection.SurroundingSegment.Offset;

		public int SelectionLength => TextArea.Selection.Length;

		public int LineCount => Document?.LineCount ?? 1;

		public bool CanUndo => Document?.UndoStack.CanUndo ?? false;

		public bool CanRedo => Document?.UndoStack.CanRedo ?? false;

		public void BeginChange() => GetDocument().BeginUpdate();

		public void EndChange() => GetDocument().EndUpdate();

		public IDisposable DeclareChangeBlock() => GetDocument().RunUpdate();

		/// <summary>
		/// The column is ignored and the view only scrolls vertically to the line, while AvalonEdit
		/// also scrolls horizontally to the column.
		/// </summary>
		public void ScrollTo(int line, int column) => TextArea.TextView.MakeVisible(line);

		public void ScrollToLine(int line) => ScrollTo(line, -1);

		private TextDocument GetDocument() => Document ?? throw new InvalidOperationException("The editor has no document.");

		private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var editor = (TextEditor)d;
			if (e.OldValue is TextDocument oldDocument)
				oldDocument.TextChanged -= editor.Document_TextChanged;
			if (e.NewValue is TextDocument newDocument)
				newDocument.TextChanged += editor.Document_TextChanged;
			editor.TextArea.Document = (TextDocument)e.NewValue;
			editor.DocumentChanged?.Invoke(editor, EventArgs.Empty);
		}

		private void Document_TextChanged(object sender, EventArgs e) => TextChanged?.Invoke(this, e);

		private static void CanEditDocument(object sender, CanExecuteRoutedEventArgs e)
		{
			var editor = (TextEditor)sender;
			e.CanExecute = editor.Document != null && !editor.IsReadOnly;
		}

		private static void OnConvertTabsToSpaces(object sender, ExecutedRoutedEventArgs e)
		{
			var editor = (TextEditor)sender;
			var document = editor.Document;
			if (document == null || editor.IsReadOnly)
				return;
			var spaces = new string(' ', editor.Options.IndentationSize);
			using (document.RunUpdate())
			{
				for (var offset = document.TextLength - 1; offset >= 0; offset--)
				{
					if (document.GetCharAt(offset) == '\t')
						document.Replace(offset, 1, spaces);
				}
			}
			e.Handled = true;
		}
	}
}
