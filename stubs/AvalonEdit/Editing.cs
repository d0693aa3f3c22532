// Stand-in for ICSharpCode.AvalonEdit.Editing: the TextArea (document, caret, selection, text view,
// margins, input handlers, typed-text insertion), Caret, Selection, margins and input handlers.
// It keeps the editing state and draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
	public class TextArea : Control
	{
		public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register(
			nameof(Document), typeof(TextDocument), typeof(TextArea), new FrameworkPropertyMetadata(null, OnDocumentChanged));

		private Selection selection;

		public TextArea()
		{
			TextView = new TextView();
			Caret = new Caret(this);
			selection = Selection.Empty(this);
			DefaultInputHandler = new TextAreaInputHandler(this);
			LeftMargins.CollectionChanged += LeftMargins_CollectionChanged;
			Focusable = true;
		}

		public event EventHandler DocumentChanged;

		public event TextCompositionEventHandler TextEntering;

		public event TextCompositionEventHandler TextEntered;

		public TextDocument Document
		{
			get => (TextDocument)GetValue(DocumentProperty);
			set => SetValue(DocumentProperty, value);
		}

		public TextView TextView { get; }

		public Caret Caret { get; }

		public Selection Selection
		{
			get => selection;
			set => selection = value ?? throw new ArgumentNullException(nameof(value));
		}

		public TextAreaInputHandler DefaultInputHandler { get; }

		public ObservableCollection<UIElement> LeftMargins { get; } = new ObservableCollection<UIElement>();

		/// <summary>
		/// This property is get-only here and always allows insertion, while AvalonEdit lets it be
		/// set, for instance to make the text area read-only.
		/// </summary>
		public IReadOnlySectionProvider ReadOnlySectionProvider { get; } = NoReadOnlySections.Instance;

		public void ClearSelection() => Selection = Selection.Empty(this);

		protected override void OnTextInput(TextCompositionEventArgs e)
		{
			base.OnTextInput(e);
			if (e.Handled || Document == null || string.IsNullOrEmpty(e.Text) || e.Text == "\x1b" || e.Text == "\b")
				return;
			TextEntering?.Invoke(this, e);
			if (e.Handled)
				return;
			using (Document.RunUpdate())
			{
				if (!Selection.IsEmpty)
					Selection.ReplaceSelectionWithText(e.Text);
				else if (ReadOnlySectionProvider.CanInsert(Caret.Offset))
				{
					var offset = Caret.Offset;
					Document.Insert(offset, e.Text);
					Caret.Offset = offset + e.Text.Length;
				}
			}
			e.Handled = true;
			TextEntered?.Invoke(this, e);
		}

		private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var textArea = (TextArea)d;
			if (e.OldValue is TextDocument oldDocument)
				oldDocument.Changed -= textArea.Document_Changed;
			if (e.NewValue is TextDocument newDocument)
				newDocument.Changed += textArea.Document_Changed;
			textArea.TextView.Document = (TextDocument)e.NewValue;
			textArea.selection = Selection.Empty(textArea);
			textArea.Caret.Offset = 0;
			textArea.DocumentChanged?.Invoke(textArea, EventArgs.Empty);
		}

		/// <summary>
		/// Any document change clears a non-empty selection here, while AvalonEdit moves the
		/// selection to follow the change.
		/// </summary>
		private void Document_Changed(object sender, DocumentChangeEventArgs e)
		{
			Caret.OnDocumentChanged(e);
			if (!selection.IsEmpty)
				selection = Selection.Empty(this);
		}

		private void LeftMargins_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
				foreach (var margin in e.OldItems.OfType<ITextViewConnect>())
					margin.RemoveFromTextView(TextView);
			if (e.NewItems != null)
				foreach (var margin in e.NewItems.OfType<ITextViewConnect>())
					margin.AddToTextView(TextView);
		}
	}

	public sealed class Caret
	{
		private readonly TextArea textArea;
		private int offset;
		private int visualColumn = -1;

		internal Caret(TextArea textArea)
		{
			this.textArea = textArea;
		}

		public event EventHandler PositionChanged;

		public int Offset
		{
			get => offset;
			set
			{
				var length = textArea.Document?.TextLength ?? 0;
				value = Math.Max(0, Math.Min(value, length));
				if (offset == value)
					return;
				offset = value;
				visualColumn = -1;
				PositionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public TextLocation Location => textArea.Document?.GetLocation(offset) ?? new TextLocation(1, 1);

		public int Column => Location.Column;

		public int VisualColumn => visualColumn >= 0 ? visualColumn : Column - 1;

		public TextViewPosition Position
		{
			get => new TextViewPosition(Location, VisualColumn);
			set
			{
				Offset = textArea.Document?.GetOffset(value.Location) ?? 0;
				visualColumn = value.VisualColumn;
			}
		}

		/// <summary>
		/// This does nothing here, while AvalonEdit makes the caret visible.
		/// </summary>
		public void Show()
		{
		}

		/// <summary>
		/// This only sets the vertical scroll offset to the caret's line, while AvalonEdit also
		/// scrolls horizontally to bring the caret into view.
		/// </summary>
		public void BringCaretToView() => textArea.TextView.MakeVisible(Location.Line);

		internal void OnDocumentChanged(DocumentChangeEventArgs e)
		{
			var newOffset = offset;
			if (offset > e.Offset)
				newOffset = offset >= e.Offset + e.RemovalLength ? offset + e.InsertionLength - e.RemovalLength : e.Offset + e.InsertionLength;
			Offset = newOffset;
		}
	}

	/// <summary>A contiguous selection between two offsets of the text area's document.</summary>
	public class Selection
	{
		private readonly TextArea textArea;
		private readonly int startOffset;
		private readonly int endOffset;

		private Selection(TextArea textArea, int startOffset, int endOffset)
		{
			this.textArea = textArea;
			this.startOffset = startOffset;
			this.endOffset = endOffset;
		}

		public static Selection Create(TextArea textArea, int startOffset, int endOffset)
		{
			if (textArea == null)
				throw new ArgumentNullException(nameof(textArea));
			return new Selection(textArea, startOffset, endOffset);
		}

		internal static Selection Empty(TextArea textArea) => new Selection(textArea, -1, -1);

		public bool IsEmpty => startOffset == endOffset;

		public int Length => Math.Abs(endOffset - startOffset);

		public ISegment SurroundingSegment => IsEmpty ? null : new TextSegment { StartOffset = Math.Min(startOffset, endOffset), Length = Length };

		public TextViewPosition StartPosition => PositionOf(startOffset);

		public TextViewPosition EndPosition => PositionOf(endOffset);

		public string GetText() => IsEmpty || textArea.Document == null ? string.Empty : textArea.Document.GetText(SurroundingSegment);

		public void ReplaceSelectionWithText(string newText)
		{
			var document = textArea.Document;
			if (document == null)
				return;
			newText = newText ?? string.Empty;
			if (IsEmpty)
			{
				var offset = textArea.Caret.Offset;
				document.Insert(offset, newText);
				textArea.Caret.Offset = offset + newText.Length;
				return;
			}
			var segment = SurroundingSegment;
			document.Replace(segment, newText);
			textArea.ClearSelection();
			textArea.Caret.Offset = segment.Offset + newText.Length;
		}

		private TextViewPosition PositionOf(int offset)
		{
			if (offset < 0 || textArea.Document == null)
				return textArea.Caret.Position;
			return new TextViewPosition(textArea.Document.GetLocation(Math.Min(offset, textArea.Document.TextLength)));
		}
	}

	public interface IReadOnlySectionProvider
	{
		bool CanInsert(int offset);

		IEnumerable<ISegment> GetDeletableSegments(ISegment segment);
	}

	internal sealed class NoReadOnlySections : IReadOnlySectionProvider
	{
		public static readonly NoReadOnlySections Instance = new NoReadOnlySections();

		public bool CanInsert(int offset) => true;

		public IEnumerable<ISegment> GetDeletableSegments(ISegment segment)
		{
			if (segment == null)
				throw new ArgumentNullException(nameof(segment));
			return segment.Length == 0 ? Enumerable.Empty<ISegment>() : new[] { segment };
		}
	}

	public interface ITextAreaInputHandler
	{
		void Attach();

		void Detach();
	}

	/// <summary>Command bindings and nested handlers that are added to the text area while attached.</summary>
	public class TextAreaInputHandler : ITextAreaInputHandler
	{
		private readonly ObservableCollection<CommandBinding> commandBindings = new ObservableCollection<CommandBinding>();
		private readonly ObservableCollection<ITextAreaInputHandler> nestedInputHandlers = new ObservableCollection<ITextAreaInputHandler>();
		private bool isAttached;

		public TextAreaInputHandler(TextArea textArea)
		{
			TextArea = textArea ?? throw new ArgumentNullException(nameof(textArea));
			commandBindings.CollectionChanged += CommandBindings_CollectionChanged;
			nestedInputHandlers.CollectionChanged += NestedInputHandlers_CollectionChanged;
			if (textArea.DefaultInputHandler == null)
				Attach();
		}

		public TextArea TextArea { get; }

		public ICollection<CommandBinding> CommandBindings => commandBindings;

		public ICollection<ITextAreaInputHandler> NestedInputHandlers => nestedInputHandlers;

		public virtual void Attach()
		{
			if (isAttached)
				return;
			isAttached = true;
			foreach (var binding in commandBindings)
				TextArea.CommandBindings.Add(binding);
			foreach (var handler in nestedInputHandlers)
				handler.Attach();
		}

		public virtual void Detach()
		{
			if (!isAttached)
				return;
			isAttached = false;
			foreach (var binding in commandBindings)
				TextArea.CommandBindings.Remove(binding);
			foreach (var handler in nestedInputHandlers)
				handler.Detach();
		}

		private void CommandBindings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (!isAttached)
				return;
			if (e.OldItems != null)
				foreach (CommandBinding binding in e.OldItems)
					TextArea.CommandBindings.Remove(binding);
			if (e.NewItems != null)
				foreach (CommandBinding binding in e.NewItems)
					TextArea.CommandBindings.Add(binding);
		}

		private void NestedInputHandlers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (!isAttached)
				return;
			if (e.OldItems != null)
				foreach (ITextAreaInputHandler handler in e.OldItems)
					handler.Detach();
			if (e.NewItems != null)
				foreach (ITextAreaInputHandler handler in e.NewItems)
					handler.Attach();
		}
	}

	/// <summary>An input handler that sees the text area's preview key events while attached.</summary>
	public abstract class TextAreaStackedInputHandler : ITextAreaInputHandler
	{
		protected TextAreaStackedInputHandler(TextArea textArea)
		{
			TextArea = textArea ?? throw new ArgumentNullException(nameof(textArea));
		}

		public TextArea TextArea { get; }

		public virtual void Attach()
		{
			TextArea.PreviewKeyDown += TextArea_PreviewKeyDown;
			TextArea.PreviewKeyUp += TextArea_PreviewKeyUp;
		}

		public virtual void Detach()
		{
			TextArea.PreviewKeyDown -= TextArea_PreviewKeyDown;
			TextArea.PreviewKeyUp -= TextArea_PreviewKeyUp;
		}

		public virtual void OnPreviewKeyDown(KeyEventArgs e)
		{
		}

		public virtual void OnPreviewKeyUp(KeyEventArgs e)
		{
		}

		private void TextArea_PreviewKeyDown(object sender, KeyEventArgs e) => OnPreviewKeyDown(e);

		private void TextArea_PreviewKeyUp(object sender, KeyEventArgs e) => OnPreviewKeyUp(e);
	}

	/// <summary>A margin beside the text view; it follows the text view it is added to.</summary>
	public abstract class AbstractMargin : FrameworkElement, ITextViewConnect
	{
		public static readonly DependencyProperty TextViewProperty = DependencyProperty.Register(
			nameof(TextView), typeof(TextView), typeof(AbstractMargin), new FrameworkPropertyMetadata(null, OnTextViewChanged));

		public TextView TextView
		{
			get => (TextView)GetValue(TextViewProperty);
			set => SetValue(TextViewProperty, value);
		}

		void ITextViewConnect.AddToTextView(TextView textView)
		{
			if (TextView == null)
				TextView = textView;
		}

		void ITextViewConnect.RemoveFromTextView(TextView textView)
		{
			if (TextView == textView)
				TextView = null;
		}

		protected virtual void OnTextViewChanged(TextView oldTextView, TextView newTextView)
		{
		}

		private static void OnTextViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
			=> ((AbstractMargin)d).OnTextViewChanged((TextView)e.OldValue, (TextView)e.NewValue);
	}
}
