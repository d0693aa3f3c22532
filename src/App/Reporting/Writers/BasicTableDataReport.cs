/*
 * Holds helpers for Aspose.Words tables and a table writer that collects cells in memory instead
 * of drawing them. SetBorder either draws a single line or removes the border. TableRowsWriter
 * stores each cell with its alignment, index and merge count in a list of ReportTableRow, and
 * BeforeCell opens a new row each time the cell index returns to 0. TableWriterFactory hands out a
 * new TableRowsWriter for each table, all sharing one deformatter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Tables;
using TextReportInternals;
using ReportFramework;
using Pagination;

namespace App.Reporting.Writers {
	internal static class BorderExtensions {
		/// <summary>
		/// A width of zero or less removes the border; a null color keeps the border's existing
		/// color.
		/// </summary>
		public static void SetBorder(this Border border, double lineWidth, Color? color = null) {
			if (border == null) {
				throw new ArgumentNullException(nameof(border));
			}
			if (lineWidth > 0) {
				border.LineWidth = lineWidth;
				if (color.HasValue) {
					border.Color = color.Value;
				}
				border.LineStyle = LineStyle.Single;
			} else {
				border.LineStyle = LineStyle.None;
			}
		}
	}

	public sealed class Margins {
		private double top;
		private double left;
		private double right;
		private double bottom;

		public double Top {
			get => top;
			set => top = value;
		}

		public double Left {
			get => left;
			set => left = value;
		}

		public double Right {
			get => right;
			set => right = value;
		}

		public double Bottom {
			get => bottom;
			set => bottom = value;
		}
	}

	internal sealed class TableRowsWriter : TableWriterBase {
		private readonly Deformatter deformatter;
		private readonly List<ReportTableRow> rows = new List<ReportTableRow>();

		public TableRowsWriter(Deformatter deformatter, int columnCount, params double[] columnWidths) : base(columnCount, columnWidths) {
			this.deformatter = deformatter;
			// Add an initial row since we'll be adding to the last one.
			rows.Add(new ReportTableRow());
		}

		public IReadOnlyList<ReportTableRow> Rows => rows;

		/// <summary>
		/// HTML columns are always deformatted. Other cells are deformatted only in rows below
		/// HeaderRowCount. When HeaderRowCount is 0, only cell 0 of each row is deformatted.
		/// </summary>
		private bool RequiresDeformat => !(CurrentRowIndex >= HeaderRowCount && (HeaderRowCount != 0 || CurrentCellIndex != 0)) || IsHtmlColumn;

		/// <summary>
		/// HtmlColumns needs an entry for every cell index this writer reaches.
		/// </summary>
		private bool IsHtmlColumn => HtmlColumns[CurrentCellIndex];

		public override void WriteSpanningCell(int merge, ParagraphAlignment alignment, string text) {
			// The last row is either the one the constructor added or the one BeforeCell opened
			// most recently.
			ReportTableRow row = rows.Last();
			if (RequiresDeformat) {
				text = deformatter.Format(text);
			}
			row.Cells.Add(new ReportTableCell {
				Alignment = alignment,
				CellIndex = CurrentCellIndex,
				Merge = merge,
				Value = text
			});
			AdvancePosition(merge);
		}

		public override void WriteSpanningCell(int merge, ParagraphAlignment alignment, params string[] texts) {
			// The texts are joined with no separator, so ["a", "b"] becomes "ab".
			WriteSpanningCell(merge, alignment, string.Join(string.Empty, texts));
		}

		protected override void WriteStyledCell(CellStyle style, string text) {
			// Only the alignment of CurrentStyle is kept; the style argument itself is not stored.
			WriteSpanningCell(1, CurrentStyle.HorizontalAlignment, text);
		}

		protected override void BeforeCell() {
			// Only insert the row if we're not at the first simply to save a singular row.
			if (WrittenColumnCount > 0 && CurrentCellIndex == 0) {
				rows.Add(new ReportTableRow());
			}
		}
	}

	internal sealed class TableWriterFactory : DocumentBuilder2 {
		private readonly Deformatter textDeformatter;

		public TableWriterFactory(Deformatter textDeformatter) {
			if (textDeformatter == null) {
				throw new ArgumentNullException(nameof(textDeformatter));
			}
			this.textDeformatter = textDeformatter;
		}

		/// <summary>
		/// Each table gets its own writer and therefore its own row list.
		/// </summary>
		public override TableWriter CreateWriter(int columnCount, params double[] columnWidths) {
			return new TableRowsWriter(textDeformatter, columnCount, columnWidths);
		}
	}
}
