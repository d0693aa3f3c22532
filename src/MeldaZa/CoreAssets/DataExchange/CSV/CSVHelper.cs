namespace MeldaZa.CoreAssets.DataExchange.CSV
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;

	using CoreUtilities;
	using CsvRecords;
	using Failures;
	using Helpers;

	using MeldaZa.CoreAssets.Infrastructure.Exceptions;
	using MeldaZa.CoreAssets.Infrastructure.Extensions;
	using MeldaZa.CoreAssets.Localizer;

	/// <summary>
	/// Contains methods that interact with CSV content.
	/// </summary>
	public static class CSVHelper
	{
		private static string defaultColumnSeparator;

		 /// <summary>
		///  Gets or sets a value that represents the separator character between columns.
		/// </summary>
		/// <value>
		/// A value representing the separator character between columns.
		/// </value> 
		public static string DefaultColumnSeparator
		{
			get
			{
				// A null or empty separator falls back to the current culture's list separator on
				// first read, so assigning an empty string also resets it.
				if (string.IsNullOrEmpty(defaultColumnSeparator))
				{
					SetDefaultColumnSeparator(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
				}

				return defaultColumnSeparator;
			}
			set
			{
				SetDefaultColumnSeparator(value);
			}
		}

		private const int BufferSize = 8192;

		private static string rowSeparator;

		 /// <summary>
		///  Gets or sets a value representing the separator character between rows.
		/// </summary>
		/// <value>
		/// A value representing the separator character between rows.
		/// </value>
		public static string RowSeparator
		{
			get
			{
				// Whitespace-only values are treated as unset too, so a row separator such as a
				// space can never be kept; it is replaced by Environment.NewLine.
				if (string.IsNullOrWhiteSpace(rowSeparator))
				{
					SetRowSeparator(Environment.NewLine);
				}

				return rowSeparator;
			}

			set
			{
				SetRowSeparator(value);
			}
		}

		/// <summary>
		/// A provider on how CSV content will be parsed.
		/// </summary>
		public static CultureInfo CultureInfo
		{
			get
			{
				// Null means unset; the first read fills it from the current culture and keeps
				// that culture even if the current culture later changes.
				if (cultureInfo == null)
				{
					SetCultureInfo(CultureInfo.CurrentCulture);
				}

				return cultureInfo;
			}
			set
			{
				SetCultureInfo(value);
			}
		}

		private static CultureInfo cultureInfo;

		/// <summary>
		/// Converts a string that represent CSV data to a <see cref="CsvRow"/> collection.
		/// </summary>
		/// <param name="csvContent">String containing CSV data.</param>
		/// <param name="columnSeparators">
		/// Characters that represent the separator between columns. 
		/// The <see cref="DefaultColumnSeparator"/> is used if no value is specified.
		/// </param>
		/// <returns>
		/// A collection of <see cref="CsvRow"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown when either <paramref name="csvContent"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="InvalidParameterException">
		/// Thrown when the content does not have a consistent structure for any of the separators.
		/// </exception>
		public static IList<CsvRow> ReadRows(string csvContent, params string[] columnSeparators)
		{
			Guard.RequireNotNull(csvContent, "content", Component.GUI, "{432B935E-F7B1-417F-8B12-947C501143FA}");
			// The text is encoded as UTF-8 here, and the stream overload reads it back with a
			// StreamReader whose default encoding is UTF-8.
			using (var memStream = new MemoryStream(Encoding.UTF8.GetBytes(csvContent)))
			{
				var result = ReadRows(memStream, columnSeparators);
				return result;
			}
		}

		/// <summary>
		/// Converts a <see cref="Stream"/> containing CSV data to a <see cref="CsvRow"/> collection.
		/// </summary>
		/// <param name="stream">Stream containing CSV data.</param>
		/// <param name="columnSeparators">
		/// Characters that represent the separator between columns. If no characters are specified,
		/// the <see cref="DefaultColumnSeparator"/> is used. When several separators are given, the first
		/// one that yields rows with more than one cell is preferred.
		/// </param>
		/// <returns>
		/// A collection of <see cref="CsvRow"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown when either <paramref name="stream"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="InvalidParameterException">
		/// Thrown when the stream does not have a consistent structure for any of the separators.
		/// </exception>
		public static IList<CsvRow> ReadRows(Stream stream, params string[] columnSeparators)
		{
			Guard.RequireNotNull(stream, "stream", Component.DataExchange, "{D8BE8598-4A83-4929-9607-3E3ABD4ED275}");

			// A null or empty separator list means only the default separator is tried.
			if (columnSeparators == null || !columnSeparators.Any())
			{
				columnSeparators = new string[] { DefaultColumnSeparator };
			}
			var parsed = new List<IList<CsvRow>>(); 
			// Disposing the reader also closes the caller's stream.
			using (var reader = new StreamReader(stream))
			{
				foreach (var separator in columnSeparators)
				{
					try
					{
						// Every separator parses the whole stream from the start, because
						// ParseRows rewinds it; the stream must therefore be seekable.
						parsed.Add(ParseRows(reader, separator));
					}
					catch (InvalidParameterException)
					{
					}
				}
			}

			if (!parsed.Any())
			{
				throw new InvalidParameterException("stream", 
					StringExtensions.Localized(Strings.StringTheCSVDataHaveInvalidStructure),
					"{901680CC-4661-49A6-B108-9FE67D04CF82}",
					Component.GUI,
					ErrorCode.InvalidFormat,
					ErrorCode2.InvalidCsvStructure);
			}

			foreach (var item in parsed)
			{
				// The first result whose first row has at least two cells wins. For "a;b" with
				// separators "," and ";", the comma result has one cell per row and the semicolon
				// result is chosen.
				if (item.Any() && item[0].Cells.Count > 1)
				{
					return item;
				}
			}

			// No result split into columns, so the first consistent result is returned, possibly
			// with one cell per row or no rows at all.
			return parsed.First();
		}

		/// <summary>
		/// Converts a collection of <paramref name="rows"/> objects containing CSV data to a string containing CSV data.
		/// </summary>
		/// <param name="rows">collection of <see cref="CsvRow"/> with the CSV data.</param>
		/// <returns>
		/// A CSV string representation of <paramref name="rows"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown when either <paramref name="rows"/> is <see langword="null"/>.
		/// </exception>
		public static string ToCsvString(IList<CsvRow> rows)
		{
			return ToCsvString(rows, DefaultColumnSeparator);
		}

		/// <summary>
		/// Converts a collection of <paramref name="rows"/> objects containing CSV data to a string containing CSV data.
		/// </summary>
		/// <param name="rows">collection of <see cref="CsvRow"/> with the CSV data.</param>
		/// <param name="columnSeparator">Character that represent the separator between columns.</param>
		/// <returns>
		/// A CSV string representation of <paramref name="rows"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown when either <paramref name="rows"/> is <see langword="null"/>.
		/// </exception>
		public static string ToCsvString(IList<CsvRow> rows, string columnSeparator)
		{
			Guard.RequireNotNull(rows, "rows", Component.GUI, "{63324628-B6DF-4CE2-985A-FFED2D6F726D}");

			using (var memStream = new MemoryStream())
			{
				WriteRows(rows, memStream, columnSeparator, true);
				StreamExtensions.SeekToBeginning(memStream);
				// The writer was not disposed because leaveOpen was true, so the memory stream is
				// still readable here.
				var result = new StreamReader(memStream, Encoding.UTF8, true, BufferSize).ReadToEnd();
				return result;
			}
		}

		/// <summary>
		/// Writes a collection of <paramref name="rows"/> objects containing CSV data to a <paramref name="stream"/>.
		/// </summary>
		/// <param name="rows">collection of <see cref="CsvRow"/> with the CSV data to be written to <paramref name="stream"/>.</param>
		/// <param name="stream">Stream where the CSV string representation of <paramref name="rows"/> will be written to.</param>
		/// <param name="columnSeparator">Character that represent the separator between columns.</param>
		/// <param name="leaveOpen"><see langword="true"/> to leave the stream open after executing this method; 
		/// otherwise, <see langword="false"/>.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown when either <paramref name="rows"/> or <paramref name="stream"/> is <see langword="null"/>.
		/// </exception>
		public static void WriteRows(IList<CsvRow> rows, Stream stream, string columnSeparator, bool leaveOpen)
		{
			Guard.RequireNotNull(rows, "rows", Component.GUI, "{1C4B7176-A42D-4485-9B3D-C92F6C356311}");
			Guard.RequireNotNull(stream, "stream", Component.GUI, "{F20B6521-0F91-4494-8968-64CAB1DB98CC}");

			if (string.IsNullOrEmpty(columnSeparator))
			{
				columnSeparator = DefaultColumnSeparator;
			}

			// Writing starts at position zero, but the stream is not truncated; longer old content
			// past the new data remains.
			StreamExtensions.SeekToBeginning(stream);
			StreamWriter csvWriter = null;
			try
			{
				csvWriter = new StreamWriter(stream, Encoding.UTF8, BufferSize);
				var allRows = rows as CsvRow[] ?? rows.ToArray();
				foreach (var rowToWrite in allRows)
				{
					var rowData = string.Join(columnSeparator, rowToWrite.Cells.Select(c => c.Value));
					// This compares references, so a row object that appears twice in the list
					// gets no separator before its second copy.
					if (rowToWrite != allRows.First())
					{
						csvWriter.Write(RowSeparator);
					}
					csvWriter.Write(rowData);
				}
				// Flush is needed because the writer is not disposed when leaveOpen is true, and
				// unflushed text would be lost.
				csvWriter.Flush();
			}
			finally
			{
				if (!leaveOpen && csvWriter != null)
				{
					csvWriter.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns a new collection of <see cref="CsvRow"/> objects from <paramref name="csvRows"/>.
		/// Only the <see cref="CSVCell"/> objects specified by <paramref name="headers"/> will be included in the
		/// new collection.
		/// </summary>
		/// <param name="csvRows">Original collection of <see cref="CsvRow"/>.</param>
		/// <param name="headers">Collection of column names.</param>
		/// <returns>
		/// A new collection of <see cref="CsvRow"/> objects containing only the specified columns, arranged in the
		/// provided order.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown when either <paramref name="csvRows"/> or <paramref name="headers"/> is <see langword="null"/>.
		/// </exception>
		public static IList<CsvRow> SelectColumns(IList<CsvRow> csvRows, IList<string> headers)
		{
			Guard.RequireNotNull(csvRows, "csvRows", Component.GUI, "{C3634E9A-35B0-42D6-8223-97959875DF74}");
			Guard.RequireNotNull(headers, "headers", Component.GUI, "{E177EED2-EFFE-48F5-BA3D-92DD94BF89FE}");

			if (headers.Any() && csvRows.Any())
			{
				// The first row is taken as the header row; header matching ignores case.
				var indexes = GetColumnIndexes(csvRows.First(), headers);
				// Any requested header that is missing from the header row fails the whole
				// selection.
				if (indexes.Count != headers.Count)
				{
					throw new InvalidParameterException(
						"csvRows",
						"{F886AB2F-41B3-4832-9EC6-2E7DB73F2AA5}",
						StringExtensions.Localized(Strings.StringTheCSVDataAreMissingRequiredColumns),
						Component.GUI,
						ErrorCode.InvalidFormat);
				}

				if (indexes.Count == 0)
				{
					return csvRows;
				}

				var result = new List<CsvRow>();
				// Starts at 1, so the result holds data rows only and no header row.
				for (int i = 1; i < csvRows.Count; i++)
				{
					var csvRow = csvRows[i];
					var cells = new CsvRow();
					foreach (var index in indexes)
					{
						// The new rows share the same CSVCell instances as the source rows, so
						// later changes to a cell show in both.
						cells.Cells.Add(csvRow.Cells[index]);
					}
					result.Add(cells);
				}

				return result;
			}
			return csvRows;
		}

		private static void SetRowSeparator(string separator)
		{
			rowSeparator = separator;
		}

		private static void SetDefaultColumnSeparator(string separator)
		{
			defaultColumnSeparator = separator;
		}

		private static void SetCultureInfo(CultureInfo culture)
		{
			cultureInfo = culture;
		}

		/// <summary>
		/// Returns the index of the first cell that matches each name, in the order the names are
		/// given. A repeated name adds the same index again, and a name with no match adds nothing.
		/// </summary>
		private static IList<int> GetColumnIndexes(CsvRow headerRow, IEnumerable<string> columnNames)
		{
			var result = new List<int>();
			foreach (var item in columnNames)
			{
				var cell = headerRow.Cells.FirstOrDefault(c => string.Equals(c.Value, item, StringComparison.OrdinalIgnoreCase));
				if (cell != null)
				{
					int index = headerRow.Cells.IndexOf(cell);
					result.Add(index);
				}
			}
			return result;
		}

		private static IList<CsvRow> ParseRows(StreamReader reader, string separator)
		{
			int? length = null;
			var result = new List<CsvRow>();
			// Rewinding and discarding the buffer are both needed; without DiscardBufferedData the
			// reader would return text buffered from the previous pass.
			reader.BaseStream.Seek(0, SeekOrigin.Begin);
			reader.DiscardBufferedData();

			while (reader.Peek() >= 0)
			{
				var record = reader.ReadLine();
				// Empty lines are skipped and do not count toward the width check.
				if (string.IsNullOrEmpty(record))
				{
					continue;
				}
				// This is a plain split: separators inside quotes are not treated specially, and
				// quote characters stay in the values.
				var cells = record.Split(new string[] { separator }, StringSplitOptions.None).ToList();
				// All rows must have the same cell count as the first non-empty row. For example,
				// "a,b" followed by "c" fails with ",".
				if (length.HasValue && length != cells.Count)
				{
					throw new InvalidParameterException(
						"stream",
						StringExtensions.Localized(Strings.StringTheCSVDataHaveInvalidStructure),
						"{468F5E63-FD92-42EE-8BDC-FD1EB3276184}",
						Component.GUI,
						ErrorCode.InvalidFormat,
						ErrorCode2.InvalidCsvStructure);
				}
				if (!length.HasValue)
				{
					length = cells.Count;
				}
				if (result.Count == 0)
				{
					// Only header cells are trimmed; data cells keep their surrounding spaces.
					cells = cells.Select(c => c.Trim()).ToList();
				}
				var newRow = new CsvRow();
				newRow.AddCells(cells);
				result.Add(newRow);
			}

			return result;
		}
	}
}
