/*
 * Lays out SPTX table lines as right-aligned columns. The constructor measures every column once:
 * the width is the longest of the quoted header name and each cell's display text, and a
 * per-column flag records whether any cell holds a double. Format then renders a header, row or
 * comment line, padding each cell on the left to its column's width, joining cells with the
 * configured number of spaces and appending the line's comments after the last cell.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;

using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using Helpers;
using Sptx.Documents;
using Sptx.ValueTypes;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities;

/// <summary>
/// A helper class for content formatting of tables
/// </summary>
internal sealed class TableContentFormatter
{
  private readonly int columnSpacing;
  private readonly string tabIndentation;
  private readonly IList<int> columnWidths;
  private readonly bool[] columnIsString;

  public TableContentFormatter(Table2 table, int spacingBetweenColumns, string indentation, bool tryGuessColumnDataTypes)
  {
    this.columnSpacing = spacingBetweenColumns;
    this.tabIndentation = indentation;
    // This must run before CalculateColumnWidths, which reads the flags to measure cells in the
    // same form FormatRowCell will print them.
    this.columnIsString = GetStringColumns(table, tryGuessColumnDataTypes);
    this.columnWidths = CalculateColumnWidths(table);
  }

  /// <summary>
  /// Formats a line for previously specified table.
  /// </summary>
  public string Format(Node tableItem)
  {
    switch (tableItem)
    {
      case TableHeader2 header:
        {
          var headerCells = header.ColumnNames.Select(TextFormatting2.GetIdentifierText);
          var comments = header.Children.OfType<Comment>();
          return FormatLine(headerCells, comments);
        }
      case TableRow row:
        {
          var cells = row.Cells.Select(FormatRowCell);
          var comments = row.Children.OfType<Comment>();
          return FormatLine(cells, comments);
        }
      case Comment comment:
        return TextFormatting2.CommentLine(comment, this.tabIndentation);
    }

    throw new ArgumentException(StringExtensions.ToMessage(Strings.StringTheNodeXIsNotAValidTableItem.FormatString(tableItem.GetType().Name)), nameof(tableItem));
  }

  private static bool[] GetStringColumns(Table2 table, bool tryGuessColumnDataTypes)
  {
    if (tryGuessColumnDataTypes && table.TryGetHeader(out var header))
    {
      bool[] stringColumns = new bool[header.ColumnNames.Count];
      foreach (TableRow row in table.GetRows())
      {
        for (int i = 0; i < row.Cells.Count; i++)
        {
          var cell = row.Cells[i];
          // A column is flagged once any of its cells is a double, so with cells 2 and 0.5 the
          // integer prints as 2.00000 and lines up with 0.50000. Without guessing or a header the
          // array is empty, and ElementAtOrDefault yields false for every column.
          stringColumns[i] = stringColumns[i] || cell is DoubleValue;
        }
      }

      return stringColumns;
    }

    return Array.Empty<bool>();
  }

  private IList<int> CalculateColumnWidths(Table2 table)
  {
    if (!table.TryGetHeader(out var header))
    {
      return Array.Empty<int>();
    }

    return header.ColumnNames.Select(
      (columnName, index) =>
      {
        table.TryGetColumn(index, out var name, out var cells);
        return Enumerable.Prepend(
          cells.Select(cell => TextFormatting2.ToDisplayText(cell, this.columnIsString.ElementAtOrDefault(index))), TextFormatting2.GetIdentifierText(name)).Max(word => word.Length);
      }).ToList();
  }

  private string FormatLine(IEnumerable<string> cells, IEnumerable<Comment> lineComments)
  {
    string space = TextFormatting2.MakeSpaces(this.columnSpacing);
    var formattedCells = cells.Select(FormatLineCell);
    // Trailing comments are written without indentation, since the line already starts with it.
    var formattedComments = lineComments.Select(comment => TextFormatting2.CommentLine(comment, string.Empty));
    return this.tabIndentation + string.Join(space, formattedCells.Concat(formattedComments));
  }

  private string FormatRowCell(Value value, int index)
  {
    return TextFormatting2.ToDisplayText(value, this.columnIsString.ElementAtOrDefault(index));
  }

  private string FormatLineCell(string value, int index)
  {
    // With a width of 7, the text 2 becomes six spaces followed by 2.
    return value.PadLeft(columnWidths[index]);
  }
}
