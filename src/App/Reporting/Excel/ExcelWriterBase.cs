/*
 * Builds an Excel workbook from report sections through the visitor callbacks and then saves it to
 * a stream. Each section that is not note-only gets its own worksheet: WriteTable adds the sheet
 * and feeds the table to cellBuilder, and WriteSection then treats the last worksheet as that
 * sheet and inserts a bold header row and the notes at its top. After all sections,
 * WriteAfterSections adds a contents sheet as the first tab. That sheet lists every collected
 * heading, with links to matching sheets and the text of note-only sections. EnsureBuilt runs this
 * build once per instance; Save builds and then writes, while WriteTo only writes the workbook as
 * it stands.
 */
using ClosedXML.Excel;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Words;
using TextReportInternals;
using ReportFramework;
using App.Reporting.Writers;

namespace App.Reporting.Excel {
	internal abstract class ExcelWriterBase : ReportVisitorBase {
		private readonly WorkbookContext context;
		private readonly bool useNumberedSheetNames;
		private readonly StyledCell cellBuilder;
		private readonly XLWorkbook workbook;
		/// <summary>
		/// Counter for numbered sheet names, so they come out as Sheet1, Sheet2 and so on in
		/// section order.
		/// </summary>
		private int nextSheetNumber = 1;
		/// <summary>
		/// Set once the build has finished, so that repeated Save calls do not add the section
		/// sheets and the contents sheet a second time.
		/// </summary>
		private bool isBuilt;
		private string tableOfContentsBookmarkName;
		private bool useHyperlinks = true;
		protected ExcelWriterBase(WorkbookContext context, bool useNumberedSheetNames) {
			if (context == null) {
				throw new ArgumentNullException(nameof(context));
			}
			this.context = context;
			this.useNumberedSheetNames = useNumberedSheetNames;
			cellBuilder = new StyledCell(context);
			workbook = context.Workbook;
		}
		protected string TableOfContentsBookmarkName {
			get => tableOfContentsBookmarkName;
			set => tableOfContentsBookmarkName = value;
		}
		protected bool UseHyperlinks {
			get => useHyperlinks;
			set => useHyperlinks = value;
		}
		public void Save(Stream sink) {
			if (sink == null) {
				throw new ArgumentNullException(nameof(sink));
			}
			EnsureBuilt();
			WriteTo(sink);
		}
		public void Save(Func<Stream> sink) {
			if (sink == null) {
				throw new ArgumentNullException(nameof(sink));
			}
			EnsureBuilt();
			WriteTo(sink);
		}
		/// <summary>
		/// isBuilt is set only after both WriteSections and WriteAfterSections have returned.
		/// </summary>
		public void EnsureBuilt() {
			if (!isBuilt) {
				WriteSections();
				WriteAfterSections();
				isBuilt = true;
			}
		}
		/// <summary>
		/// The stream returned by the factory is disposed after saving; no build is triggered here.
		/// </summary>
		public void WriteTo(Func<Stream> sink) {
			if (sink == null) {
				throw new ArgumentNullException(nameof(sink));
			}
			using(Stream stream = sink()) {
				WriteTo(stream);
			}
		}
		public void WriteTo(Stream sink) {
			if (sink == null) {
				throw new ArgumentNullException(nameof(sink));
			}
			workbook.SaveAs(sink);
		}
		protected override void WriteSection(GridRenderArgs section) {
			// Note-only sections get no worksheet; their notes appear under the heading on the
			// contents sheet through WriteHeadingNotes.
			if (section.IsNoteOnly) {
				return;
			}
			WriteTable(section.Header.Number, section.Table);
			IXLWorksheet sheet = workbook.Worksheets.Last();
			// Shifts the table written by WriteTable down one row so that row 1 can hold the
			// header path.
			sheet.Cell(1, 1)
				.WorksheetRow()
				.InsertRowsAbove(1);
			sheet.Cell(1, 1)
				.RichText
				.AddText(section.Header.HeaderPath)
				.Bold = true;
			sheet.ActiveCell = null;
			// Runs after the header row is in place, so the notes land directly below it.
			InsertNotes(section.Notes);
		}
		protected override void WriteTable(string name, GridRowData table) {
			// Without numbering, the sheet takes the heading number with trailing dots and spaces
			// trimmed, for example "2.1. " becomes "2.1". The contents sheet uses the same
			// trimming when it looks up sheets for its links.
			if (useNumberedSheetNames) {
				workbook.AddWorksheet($"Sheet{nextSheetNumber++}");
			} else {
				workbook.AddWorksheet(name.TrimEnd('.', ' '));
			}
			// Widths are set before Accept so the builder has them while it writes this table.
			cellBuilder.PixelWidths = GetColumnWidths(table);
			table.Accept(cellBuilder);
		}
		protected override void WriteAfterSections() {
			// Inserted at position 1 so the contents sheet becomes the first tab, then made the
			// active one.
			IXLWorksheet contentsSheet = workbook.Worksheets.Add(Localization.StringContents, 1);
			contentsSheet.SetTabActive();
			Definition.DocumentMap.AddEntry(TableOfContentsBookmarkName, Localization.StringContents, StyleIdentifier.Heading1, null);
			IXLCell cell = contentsSheet.Cell(1, 1);
			cell.RichText
				.AddText(Localization.StringContents)
				.SetBold()
				.SetFontSize(16);
			// Row 1 holds the title, so heading entries start at row 2.
			int row = 2;
			foreach (ReportHeading heading in Definition.CollectedHeaders) {
				// The column is the heading level, so each level indents one column: a level 2
				// heading puts its number in column B and its text in column C.
				cell = contentsSheet.Cell(row, heading.Level);
				string sheetName = heading.Number.TrimEnd('.', ' ');
				cell.SetValue(sheetName);
				IXLWorksheet linkedSheet;
				// A link is added only when a sheet named exactly as the trimmed number exists.
				if (UseHyperlinks && workbook.TryGetWorksheet(sheetName, out linkedSheet)) {
					// The quotes around the sheet name keep names that contain dots or spaces
					// valid in the A1 address.
					cell.Hyperlink = new XLHyperlink($@"'{sheetName}'!A1");
				}
				cell.CellRight()
					.SetValue(heading.Header);
				// Returns the last row used by notes, so the next heading starts below them.
				row = WriteHeadingNotes(heading, cell.CellRight(), row);
				row++;
			}
			contentsSheet.Column("A").Width = 7;
			contentsSheet.Column("B").Width = 7;
			contentsSheet.Column("C").Width = 7;
		}
		/// <summary>
		/// Finds the first note-only section whose Header compares equal to this heading and writes
		/// its non-blank notes downward, one per row, under the heading text. For example, with row
		/// 5 and two notes, the notes go in rows 6 and 7 and 7 is returned; the caller then moves
		/// to row 8.
		/// </summary>
		private int WriteHeadingNotes(ReportHeading heading, IXLCell cell, int row) {
			GridRenderArgs section = Definition.Sections.FirstOrDefault(s => s.Header == heading && s.IsNoteOnly && s.Notes != null);
			if (section != null) {
				var notes = section.Notes.ToList();
				if (notes.Any()) {
					// Walks backwards so that RemoveAt never shifts an index the loop has not
					// reached yet.
					for (int i = notes.Count - 1; i >= 0; i--) {
						if (string.IsNullOrWhiteSpace(notes[i])) {
							notes.RemoveAt(i);
						}
					}
					foreach (string note in notes) {
						cell = cell.CellBelow();
						cell.SetValue(note);
						row++;
					}
				}
			}
			return row;
		}
		/// <summary>
		/// For note i, a row is inserted below row i+1 and the note is written into the new row
		/// i+2. With two notes, they occupy rows 2 and 3 and the table starts at row 4. A blank
		/// note still takes an empty row.
		/// </summary>
		private void InsertNotes(IEnumerable<string> notes) {
			// A null sequence counts as no notes, so nothing is inserted.
			var noteList = notes == null ? new System.Collections.Generic.List<string>() : notes.ToList();
			if (!noteList.Any()) {
				return;
			}
			IXLWorksheet sheet = workbook.Worksheets.Last();
			for (int i = 0; i < noteList.Count; i++) {
				IXLCell cell = sheet.Cell(i + 1, 1);
				cell.WorksheetRow()
					.InsertRowsBelow(1);
				cell = sheet.Cell(i + 2, 1);
				string note = noteList[i];
				if (!string.IsNullOrWhiteSpace(note)) {
					context.Deformatter.AppendText(cell.RichText, note);
				}
			}
		}
	}
}
