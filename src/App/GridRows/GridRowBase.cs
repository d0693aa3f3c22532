namespace App.GridRows
{
    /// <summary>
    /// Base of the grid rows: each column index has a text, a value and a background slot, and
    /// each accessor returns false for an index the row does not have.
    /// </summary>
    internal abstract class GridRowBase
    {
        protected abstract bool GetValue(int index, out CellValue value);

        protected abstract bool SetValue(int index, CellValue value);

        protected abstract bool GetText(int index, out string text);

        protected abstract bool SetText(int index, string text);

        protected abstract bool GetBackground(int index, out System.Windows.Media.Brush background);

        protected abstract bool SetBackground(int index, System.Windows.Media.Brush background);
    }

    /// <summary>
    /// The value held by one grid cell.
    /// </summary>
    internal struct CellValue
    {
        public object Value { get; set; }
    }
}
