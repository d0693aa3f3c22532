// Stand-in for Aspose.Words: character, paragraph, border and shading formatting.
using System.Drawing;

namespace Aspose.Words
{
    /// <summary>Character formatting; each written run keeps its own copy.</summary>
    public sealed class Font
    {
        public string Name { get; set; } = DefaultName;
        public double Size { get; set; } = DefaultSize;
        public bool Bold { get; set; }
        public Color Color { get; set; } = Color.Empty;

        internal const string DefaultName = "Times New Roman";
        internal const double DefaultSize = 12;

        public void ClearFormatting()
        {
            Name = DefaultName;
            Size = DefaultSize;
            Bold = false;
            Color = Color.Empty;
        }

        internal Font Clone() => (Font)MemberwiseClone();
    }

    /// <summary>
    /// Paragraph formatting. The builder's instance writes through to the paragraph the builder
    /// is in, and is copied into each new paragraph.
    /// </summary>
    public sealed class ParagraphFormat
    {
        private ParagraphAlignment _alignment;
        private StyleIdentifier _styleIdentifier;
        private string _styleName;
        private double _lineSpacing = 12;
        private LineSpacingRule _lineSpacingRule;

        internal ParagraphFormat Linked;

        public ParagraphAlignment Alignment
        {
            get => _alignment;
            set { _alignment = value; if (Linked != null) Linked.Alignment = value; }
        }

        public StyleIdentifier StyleIdentifier
        {
            get => _styleIdentifier;
            set { _styleIdentifier = value; if (Linked != null) Linked.StyleIdentifier = value; }
        }

        public string StyleName
        {
            // With no name set this gives the enum name, such as Heading1, whereas Aspose.Words
            // reports the style's name, such as Heading 1.
            get => _styleName ?? _styleIdentifier.ToString();
            set { _styleName = value; if (Linked != null) Linked.StyleName = value; }
        }

        /// <summary>Points (Exactly), or 12 per single line (Multiple).</summary>
        public double LineSpacing
        {
            get => _lineSpacing;
            set { _lineSpacing = value; if (Linked != null) Linked.LineSpacing = value; }
        }

        public LineSpacingRule LineSpacingRule
        {
            get => _lineSpacingRule;
            set { _lineSpacingRule = value; if (Linked != null) Linked.LineSpacingRule = value; }
        }

        public void ClearFormatting()
        {
            Alignment = ParagraphAlignment.Left;
            StyleIdentifier = StyleIdentifier.Normal;
            _styleName = null;
            if (Linked != null) Linked._styleName = null;
            LineSpacing = 12;
            LineSpacingRule = LineSpacingRule.Multiple;
        }

        internal void CopyTo(ParagraphFormat target)
        {
            target._alignment = _alignment;
            target._styleIdentifier = _styleIdentifier;
            target._styleName = _styleName;
            target._lineSpacing = _lineSpacing;
            target._lineSpacingRule = _lineSpacingRule;
        }

        internal int HeadingLevel => _styleIdentifier switch
        {
            StyleIdentifier.Heading1 => 1,
            StyleIdentifier.Heading2 => 2,
            StyleIdentifier.Heading3 => 3,
            StyleIdentifier.Heading4 => 4,
            _ => 0,
        };
    }

    /// <summary>One side of a cell or table border. Unset sides fall back to the table's border.</summary>
    public sealed class Border
    {
        private LineStyle _lineStyle;
        private double _lineWidth = 0.5;

        internal bool IsSet;

        public LineStyle LineStyle
        {
            get => _lineStyle;
            set { _lineStyle = value; IsSet = true; }
        }

        public double LineWidth
        {
            get => _lineWidth;
            set { _lineWidth = value; IsSet = true; }
        }

        public Color Color { get; set; } = Color.Empty;

        internal void CopyTo(Border target)
        {
            target._lineStyle = _lineStyle;
            target._lineWidth = _lineWidth;
            target.Color = Color;
            target.IsSet = IsSet;
        }
    }

    public sealed class BorderCollection
    {
        public Border Left { get; } = new Border();
        public Border Right { get; } = new Border();
        public Border Top { get; } = new Border();
        public Border Bottom { get; } = new Border();

        /// <summary>Sets the colour of all four sides.</summary>
        public Color Color
        {
            get => Left.Color;
            set { Left.Color = value; Right.Color = value; Top.Color = value; Bottom.Color = value; }
        }

        internal void CopyTo(BorderCollection target)
        {
            Left.CopyTo(target.Left);
            Right.CopyTo(target.Right);
            Top.CopyTo(target.Top);
            Bottom.CopyTo(target.Bottom);
        }
    }

    public sealed class Shading
    {
        public Color BackgroundPatternColor { get; set; } = Color.Empty;
        public Color ForegroundPatternColor { get; set; } = Color.Empty;

        internal void CopyTo(Shading target)
        {
            target.BackgroundPatternColor = BackgroundPatternColor;
            target.ForegroundPatternColor = ForegroundPatternColor;
        }
    }

    public static class ConvertUtil
    {
        public static double InchToPoint(double inches) => inches * 72.0;
    }
}
