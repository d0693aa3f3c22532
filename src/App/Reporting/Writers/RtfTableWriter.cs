/*
 * Extension methods on TableWriter. The layout helpers set a fixed width aligned left, fit to the
 * page aligned left, or fit to the contents centered. The cell helpers add a cell only when a flag
 * holds, write runs of empty cells, or pick between two texts. SetReferenceTableWidth passes a
 * width on to the renderer of an image element and leaves every other writer untouched.
 */
using System;
using Aspose.Words;
using Aspose.Words.Tables;
using Formatting;
using ReportFramework;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf;

namespace App.Reporting.Writers {
	internal static class TableLayout {
		/// <summary>
		/// Sets a fixed table width for a given report.
		/// </summary>
		/// <param name="writer">The instance this method extends.</param>
		/// <param name="width">The preferred width of the table.</param>
		public static void SetPreferredWidth(this TableWriter writer, float width) {
			if (writer == null) {
				throw new ArgumentNullException(nameof(writer));
			}
			// Enforcing alignment makes the left alignment apply together with the fixed preferred
			// width.
			writer.EnforceTableAlignment = true;
			writer.TableAlignment = TableAlignment.Left;
			writer.PreferredWidth = width;
		}

		/// <summary>
		/// PreferredWidth is not changed here; only the auto-size mode and the left alignment are
		/// set.
		/// </summary>
		public static void SetFitToWindow(this TableWriter writer) {
			writer.AutoSizeMode = AutoSizeMode.FitPageAutomatically;
			writer.TableAlignment = TableAlignment.Left;
		}

		public static void SetFitToContents(this TableWriter writer) {
			writer.AutoSizeMode = AutoSizeMode.FitContentAutomatically;
			writer.TableAlignment = TableAlignment.Center;
		}
	}

	internal static class CellFormatting {
		/// <summary>
		/// When condition is false, no cell is added at all, not even an empty placeholder.
		/// </summary>
		public static void WriteIf(this TableWriter writer, bool condition, string text) {
			if (writer == null) {
				throw new ArgumentNullException(nameof(writer));
			}
			if (condition) {
				writer.AddCell(text);
			}
		}

		/// <summary>
		/// The condition decides whether a cell is added and choice picks its text. For example,
		/// (true, false, "Yes", "No") adds "No", while a false condition adds nothing.
		/// </summary>
		public static void WriteIf(this TableWriter writer, bool condition, bool choice, string whenTrue, string whenFalse) {
			if (writer == null) {
				throw new ArgumentNullException(nameof(writer));
			}
			if (condition) {
				writer.AddCell(choice ? whenTrue : whenFalse);
			}
		}

		/// <summary>
		/// Writes one cell that spans columnSpan columns, aligned left unless another alignment is
		/// given.
		/// </summary>
		public static void WriteRowIf(this TableWriter writer, bool condition, int columnSpan, string text, ParagraphAlignment alignment = ParagraphAlignment.Left) {
			if (writer == null) {
				throw new ArgumentNullException(nameof(writer));
			}
			if (condition) {
				writer.WriteSpanningCell(columnSpan, alignment, text);
			}
		}

		public static void WriteBlankLinesIf(this TableWriter writer, bool condition, int count) {
			if (writer == null) {
				throw new ArgumentNullException(nameof(writer));
			}
			if (condition) {
				WriteBlankLines(writer, count);
			}
		}

		/// <summary>
		/// Each blank line is one empty cell, not a row; a count of zero or less adds nothing.
		/// </summary>
		public static void WriteBlankLines(this TableWriter writer, int count) {
			if (writer == null) {
				throw new ArgumentNullException(nameof(writer));
			}
			for (int i = 0; i < count; i++) {
				writer.AddCell(string.Empty);
			}
		}

		/// <summary>
		/// Unlike the four-argument overload, this one always adds a cell.
		/// </summary>
		public static void WriteIf(this TableWriter writer, bool choice, string whenTrue, string whenFalse) {
			if (writer == null) {
				throw new ArgumentNullException(nameof(writer));
			}
			writer.AddCell(choice ? whenTrue : whenFalse);
		}

		public static void SetReferenceTableWidth(this TableWriter writer, double width) {
			if (writer == null) {
				throw new ArgumentNullException(nameof(writer));
			}
			// Only image elements have a renderer; for any other writer the width is dropped
			// without notice.
			if (CellKindExtensions.IsImageElement(writer)) {
				var image = writer as ImageElement;
				if (image != null) {
					image.Renderer.ReferenceTableWidth = width;
				}
			}
		}
	}
}
