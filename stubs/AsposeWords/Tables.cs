// Stand-in for Aspose.Words: tables (Aspose.Words.Tables).
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Aspose.Words.Tables
{
    public enum CellMerge { None, First, Previous }

    /// <summary>
    /// Only Left and Center exist here; Aspose.Words also has Right.
    /// </summary>
    public enum TableAlignment { Left, Center }

    /// <summary>
    /// Only Top and Center exist here; Aspose.Words also has Bottom.
    /// </summary>
    public enum CellVerticalAlignment { Top, Center }

    internal enum PreferredWidthType { Auto, Points, Percent }

    public sealed class PreferredWidth
    {
        private PreferredWidth(PreferredWidthType type, double value)
        {
            Type = type;
            Value = value;
        }

        internal PreferredWidthType Type { get; }

        internal double Value { get; }

        internal static readonly PreferredWidth Auto = new PreferredWidth(PreferredWidthType.Auto, 0);

        public static PreferredWidth FromPoints(double points) => new PreferredWidth(PreferredWidthType.Points, points);

        public static PreferredWidth FromPercent(double percent) => new PreferredWidth(PreferredWidthType.Percent, percent);

        /// <summary>Width in points within a container of the given width; null when automatic.</summary>
        internal double? Resolve(double containerWidth) => Type switch
        {
            PreferredWidthType.Points => Value,
            PreferredWidthType.Percent => containerWidth * Value / 100.0,
            _ => null,
        };
    }

    public sealed class Table
    {
        public RowCollection Rows { get; } = new RowCollection();

        public PreferredWidth PreferredWidth { get; set; } = PreferredWidth.Auto;

        public bool AllowAutoFit { get; set; } = true;

        public TableAlignment Alignment { get; set; }

        public double LeftIndent { get; set; }

        /// <summary>Table-level borders; a cell side that was not set uses these.</summary>
        internal readonly BorderCollection Borders = NewTableBorders();

        internal Color ShadingColor = Color.Empty;

        /// <summary>
        /// Only the table-level edges are set to none, and borders set on single cells stay.
        /// Aspose.Words removes the table's borders and its cell borders alike.
        /// </summary>
        public void ClearBorders()
        {
            foreach (Border b in new[] { Borders.Left, Borders.Right, Borders.Top, Borders.Bottom })
                b.LineStyle = LineStyle.None;
        }

        /// <summary>
        /// The texture and foreground colour are ignored, and only the background colour is kept.
        /// Aspose.Words applies all three.
        /// </summary>
        public void SetShading(TextureIndex texture, Color foregroundColor, Color backgroundColor)
        {
            ShadingColor = backgroundColor;
        }

        /// <summary>
        /// isDeep is ignored and the whole table is walked. Aspose.Words returns only direct
        /// children when it is false.
        /// </summary>
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            var found = new List<object>();
            NodeCollection.WalkTable(this, nodeType, found);
            return new NodeCollection(found);
        }

        private static BorderCollection NewTableBorders()
        {
            var borders = new BorderCollection();
            foreach (Border b in new[] { borders.Left, borders.Right, borders.Top, borders.Bottom })
            {
                b.LineStyle = LineStyle.Single;
                b.LineWidth = 0.5;
            }
            return borders;
        }
    }

    public sealed class RowCollection : IEnumerable<Row>
    {
        private readonly List<Row> _rows = new List<Row>();

        public int Count => _rows.Count;

        public Row this[int index] => _rows[index];

        internal void Add(Row row) => _rows.Add(row);

        public IEnumerator<Row> GetEnumerator() => _rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _rows.GetEnumerator();
    }

    public sealed class Row
    {
        public RowFormat RowFormat { get; } = new RowFormat();

        internal readonly List<Cell> Cells = new List<Cell>();

        public Cell FirstCell => Cells.Count > 0 ? Cells[0] : null;

        public Cell LastCell => Cells.Count > 0 ? Cells[Cells.Count - 1] : null;
    }

    public sealed class Cell
    {
        public CellFormat CellFormat { get; } = new CellFormat();

        /// <summary>Paragraphs and nested tables, in order.</summary>
        internal readonly List<object> Blocks = new List<object>();

        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep) => NodeCollection.Collect(Blocks, nodeType, isDeep);
    }

    /// <summary>
    /// Cell formatting. The builder's instance is copied into each new cell and writes through to
    /// the cell the builder is in.
    /// </summary>
    public sealed class CellFormat
    {
        private PreferredWidth _preferredWidth = PreferredWidth.Auto;
        private CellVerticalAlignment _verticalAlignment;
        private CellMerge _horizontalMerge;
        private CellMerge _verticalMerge;
        private bool _wrapText = true;
        private double _leftPadding = 5.4, _rightPadding = 5.4, _topPadding, _bottomPadding;

        internal CellFormat Linked;

        public BorderCollection Borders { get; } = new BorderCollection();

        public Shading Shading { get; } = new Shading();

        public PreferredWidth PreferredWidth
        {
            get => _preferredWidth;
            set { _preferredWidth = value ?? PreferredWidth.Auto; if (Linked != null) Linked.PreferredWidth = value; }
        }

        public CellVerticalAlignment VerticalAlignment
        {
            get => _verticalAlignment;
            set { _verticalAlignment = value; if (Linked != null) Linked.VerticalAlignment = value; }
        }

        public CellMerge HorizontalMerge
        {
            get => _horizontalMerge;
            set { _horizontalMerge = value; if (Linked != null) Linked.HorizontalMerge = value; }
        }

        public CellMerge VerticalMerge
        {
            get => _verticalMerge;
            set { _verticalMerge = value; if (Linked != null) Linked.VerticalMerge = value; }
        }

        public bool WrapText
        {
            get => _wrapText;
            set { _wrapText = value; if (Linked != null) Linked.WrapText = value; }
        }

        public double LeftPadding
        {
            get => _leftPadding;
            set { _leftPadding = value; if (Linked != null) Linked.LeftPadding = value; }
        }

        public double RightPadding
        {
            get => _rightPadding;
            set { _rightPadding = value; if (Linked != null) Linked.RightPadding = value; }
        }

        public double TopPadding
        {
            get => _topPadding;
            set { _topPadding = value; if (Linked != null) Linked.TopPadding = value; }
        }

        public double BottomPadding
        {
            get => _bottomPadding;
            set { _bottomPadding = value; if (Linked != null) Linked.BottomPadding = value; }
        }

        internal void CopyTo(CellFormat target)
        {
            target._preferredWidth = _preferredWidth;
            target._verticalAlignment = _verticalAlignment;
            target._horizontalMerge = _horizontalMerge;
            target._verticalMerge = _verticalMerge;
            target._wrapText = _wrapText;
            target._leftPadding = _leftPadding;
            target._rightPadding = _rightPadding;
            target._topPadding = _topPadding;
            target._bottomPadding = _bottomPadding;
            Borders.CopyTo(target.Borders);
            Shading.CopyTo(target.Shading);
        }
    }

    /// <summary>
    /// Row formatting. The builder's instance is copied into each new row and writes through to
    /// the row the builder is in.
    /// </summary>
    public sealed class RowFormat
    {
        private double _height;
        private HeightRule _heightRule = HeightRule.Auto;
        private bool _allowBreakAcrossPages = true;

        internal RowFormat Linked;

        public double Height
        {
            get => _height;
            set { _height = value; if (Linked != null) Linked.Height = value; }
        }

        public HeightRule HeightRule
        {
            get => _heightRule;
            set { _heightRule = value; if (Linked != null) Linked.HeightRule = value; }
        }

        public bool AllowBreakAcrossPages
        {
            get => _allowBreakAcrossPages;
            set { _allowBreakAcrossPages = value; if (Linked != null) Linked.AllowBreakAcrossPages = value; }
        }

        public void ClearFormatting()
        {
            Height = 0;
            HeightRule = HeightRule.Auto;
            AllowBreakAcrossPages = true;
        }

        internal void CopyTo(RowFormat target)
        {
            target._height = _height;
            target._heightRule = _heightRule;
            target._allowBreakAcrossPages = _allowBreakAcrossPages;
        }
    }
}
