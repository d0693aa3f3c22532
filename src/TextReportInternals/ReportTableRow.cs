using System.Collections.Generic;
using System.Linq;

namespace TextReportInternals
{
  [System.Diagnostics.DebuggerDisplay("Cells: {Cells.Count}")]
  public sealed class ReportTableRow
  {
    private List<ReportTableCell> _cells;

    public ReportTableRow()
    {
      Cells = new List<ReportTableCell>();
    }

    /// <summary>
    /// Gets the collection of Cell objects.
    /// </summary>
    public List<ReportTableCell> Cells
    {
      get { return _cells; }
      private set { _cells = value; }
    }

    /// <summary>
    /// Returns cell at specified index.
    /// </summary>
    public ReportTableCell GetCellByIndex(int index)
    {
      // Looks up by the CellIndex property, not list position; returns null when no cell has that
      // index, and the first match when indices repeat.
      return Cells.FirstOrDefault(cell => cell.CellIndex == index);
    }
  }
}
