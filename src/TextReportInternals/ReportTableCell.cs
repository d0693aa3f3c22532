using Aspose.Words;

namespace TextReportInternals
{
  [System.Diagnostics.DebuggerDisplay("C:{CellIndex} - \"{Value}\"")]
  public sealed class ReportTableCell
  {
    private string _value;

    /// <summary>
    /// Gets or sets the Value.
    /// </summary>
    public string Value
    {
      get { return _value; }
      set { _value = value; }
    }

    private ParagraphAlignment _alignment;

    /// <summary>
    /// Gets or sets the Alignment.
    /// </summary>
    public ParagraphAlignment Alignment
    {
      get { return _alignment; }
      set { _alignment = value; }
    }

    private int _merge;

    /// <summary>
    /// Gets or sets the Merge.
    /// </summary>
    public int Merge
    {
      get { return _merge; }
      set { _merge = value; }
    }

    /// <summary>
    /// Gets whether this cell has been merged with previous one.
    /// </summary>
    public bool IsMerged
    {
      // A cell counts as merged when it spans more than one cell or when ForceIsMerged is set.
      get { return ForceIsMerged || Merge > 1; }
    }

    private int _cellIndex;

    /// <summary>
    /// Gets or sets the cell index.
    /// </summary>
    public int CellIndex
    {
      get { return _cellIndex; }
      set { _cellIndex = value; }
    }

    private bool _forceIsMerged;

    /// <summary>
    /// Flag. By default should be <c>false</c> - in this case override of IsMerged demands
    /// that Merge > 1 (greater than 1 cells are being merged).
    /// </summary>
    public bool ForceIsMerged
    {
      get { return _forceIsMerged; }
      set { _forceIsMerged = value; }
    }

    private bool _isHeaderCell;

    /// <summary>
    /// Indicates that the cell is located in the header row.
    /// </summary>
    public bool IsHeaderCell
    {
      get { return _isHeaderCell; }
      set { _isHeaderCell = value; }
    }
  }
}
