// Stand-in for ICSharpCode.AvalonEdit.Rendering: the TextView (document, renderers, transformers,
// services, scroll offset, positions computed from a fixed line height and character width), visual
// lines, layers, colorizers. Nothing is laid out or drawn, so there are no visual lines.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
	public enum KnownLayer
	{
		Background,
		Selection,
	}

	public enum VisualYPosition
	{
		TextTop,
		LineBottom,
		TextBottom,
	}

	public interface IBackgroundRenderer
	{
	}

	public interface IVisualLineTransformer
	{
	}

	public interface ITextViewConnect
	{
		void AddToTextView(TextView textView);

		void RemoveFromTextView(TextView textView);
	}

	public interface ITextRunConstructionContext
	{
		TextDocument Document { get; }
	}

	public class TextView : FrameworkElement
	{
		private TextDocument document;
		private Vector scrollOffset;

		public TextView()
		{
			VisualLines = new ReadOnlyCollection<VisualLine>(new List<VisualLine>());
		}

		public event EventHandler VisualLinesChanged;

		public TextDocument Document
		{
			get => document;
			internal set => document = value;
		}

		public IList<IBackgroundRenderer> BackgroundRenderers { get; } = new ObservableCollection<IBackgroundRenderer>();

		public IList<IVisualLineTransformer> LineTransformers { get; } = new ObservableCollection<IVisualLineTransformer>();

		public ServiceContainer Services { get; } = new ServiceContainer();

		public ReadOnlyCollection<VisualLine> VisualLines { get; }

		/// <summary>
		/// This is always false, and VisualLines stays empty, because nothing is laid out here,
		/// while AvalonEdit builds visual lines when it measures.
		/// </summary>
		public bool VisualLinesValid => false;

		public Vector ScrollOffset => scrollOffset;

		public double VerticalOffset => scrollOffset.Y;

		private const double DefaultLineHeight = 16;

		private const double WideSpaceWidth = 8;

		public Point GetVisualPosition(TextViewPosition position, VisualYPosition yPositionMode)
		{
			var top = (position.Line - 1) * DefaultLineHeight;
			var y = yPositionMode == VisualYPosition.LineBottom || yPositionMode == VisualYPosition.TextBottom ? top + DefaultLineHeight : top;
			var column = position.VisualColumn >= 0 ? position.VisualColumn : position.Column - 1;
			return new Point(column * WideSpaceWidth, y);
		}

		public TextViewPosition? GetPositionFloor(Point visualPosition)
		{
			if (document == null)
				return null;
			var line = (int)Math.Floor(visualPosition.Y / DefaultLineHeight) + 1;
			if (line < 1 || line > document.LineCount)
				return null;
			var column = Math.Max(0, (int)Math.Floor(visualPosition.X / WideSpaceWidth));
			column = Math.Min(column, document.GetLineByNumber(line).Length);
			return new TextViewPosition(line, column + 1, column);
		}

		public VisualLine GetVisualLine(int documentLineNumber) => null;

		public void InvalidateLayer(KnownLayer knownLayer) => InvalidateVisual();

		public void Redraw()
		{
			InvalidateVisual();
			VisualLinesChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void MakeVisible(int lineNumber)
		{
			var top = (lineNumber - 1) * DefaultLineHeight;
			if (top < scrollOffset.Y || top + DefaultLineHeight > scrollOffset.Y + ActualHeight)
				scrollOffset = new Vector(scrollOffset.X, Math.Max(0, top));
		}
	}

	/// <summary>No visual line is made (nothing is laid out).</summary>
	public class VisualLine
	{
		public DocumentLine FirstDocumentLine { get; }

		public ReadOnlyCollection<TextLine> TextLines { get; }

		public double GetTextLineVisualYPosition(TextLine textLine, VisualYPosition yPositionMode) => 0;
	}

	public class VisualLineElement
	{
		public VisualLineElementTextRunProperties TextRunProperties { get; }
	}

	public class VisualLineElementTextRunProperties
	{
		public void SetForegroundBrush(Brush foregroundBrush)
		{
		}
	}

	/// <summary>Colours parts of each document line; no line is built, so ColorizeLine is not called.</summary>
	public abstract class DocumentColorizingTransformer : IVisualLineTransformer
	{
		protected ITextRunConstructionContext CurrentContext { get; }

		protected abstract void ColorizeLine(DocumentLine line);

		/// <summary>
		/// This is empty here, so the action never runs, while AvalonEdit applies it to the visual
		/// line elements in the range.
		/// </summary>
		protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
		{
		}
	}
}
