/*
 * Stores one row of a nine-column grid. For each column index 0 through 8 it keeps a display
 * string, a CellValue and a WPF Brush for the cell background, each in its own private field
 * behind a public property. The six protected overrides of GridRowBase members turn a zero-based
 * column index into the matching property, so callers can reach any column by number instead of by
 * name. A getter reports an unknown index by returning false, and a setter does the same and
 * stores nothing. Index n maps to Text0n, Column_0n_Value and Column_0n_Background in all three
 * families alike.
 */
using Telerik.Windows.Controls;
using ReportFramework;

namespace App.GridRows
{
    /// <summary>
    /// Sealed, so the column count stays at nine. A tenth column needs a new text, value and
    /// background property and a matching case in each of the six switch statements below;
    /// otherwise index 9 keeps falling through to the default branch.
    /// </summary>
    internal sealed class GridRow : GridRowBase
    {
        /// <summary>
        /// The text properties only store and return the field, so null is accepted and GetText
        /// hands it back unchanged for indexes 0 through 8.
        /// </summary>
        public string Text00
        {
            get { return text00; }
            set { text00 = value; }
        }
        private string text00;
        public string Text01
        {
            get { return text01; }
            set { text01 = value; }
        }
        private string text01;
        public string Text02
        {
            get { return text02; }
            set { text02 = value; }
        }
        private string text02;
        public string Text03
        {
            get { return text03; }
            set { text03 = value; }
        }
        private string text03;
        public string Text04
        {
            get { return text04; }
            set { text04 = value; }
        }
        private string text04;
        public string Text05
        {
            get { return text05; }
            set { text05 = value; }
        }
        private string text05;
        public string Text06
        {
            get { return text06; }
            set { text06 = value; }
        }
        private string text06;
        public string Text07
        {
            get { return text07; }
            set { text07 = value; }
        }
        private string text07;
        public string Text08
        {
            get { return text08; }
            set { text08 = value; }
        }
        private string text08;
        /// <summary>
        /// Cell values for columns 0 to 8. Until set, each holds default(CellValue), the same value
        /// GetValue reports for an unknown index, so only the returned bool tells an unset column
        /// from a missing one.
        /// </summary>
        public CellValue Column_00_Value
        {
            get { return value00; }
            set { value00 = value; }
        }
        private CellValue value00;
        public CellValue Column_01_Value
        {
            get { return value01; }
            set { value01 = value; }
        }
        private CellValue value01;
        public CellValue Column_02_Value
        {
            get { return value02; }
            set { value02 = value; }
        }
        private CellValue value02;
        public CellValue Column_03_Value
        {
            get { return value03; }
            set { value03 = value; }
        }
        private CellValue value03;
        public CellValue Column_04_Value
        {
            get { return value04; }
            set { value04 = value; }
        }
        private CellValue value04;
        public CellValue Column_05_Value
        {
            get { return value05; }
            set { value05 = value; }
        }
        private CellValue value05;
        public CellValue Column_06_Value
        {
            get { return value06; }
            set { value06 = value; }
        }
        private CellValue value06;
        public CellValue Column_07_Value
        {
            get { return value07; }
            set { value07 = value; }
        }
        private CellValue value07;
        public CellValue Column_08_Value
        {
            get { return value08; }
            set { value08 = value; }
        }
        private CellValue value08;
        /// <summary>
        /// Per-column background brushes, stored as the given reference. A brush that has never
        /// been assigned stays null.
        /// </summary>
        public System.Windows.Media.Brush Column_00_Background
        {
            get { return background00; }
            set { background00 = value; }
        }
        private System.Windows.Media.Brush background00;
        public System.Windows.Media.Brush Column_01_Background
        {
            get { return background01; }
            set { background01 = value; }
        }
        private System.Windows.Media.Brush background01;
        public System.Windows.Media.Brush Column_02_Background
        {
            get { return background02; }
            set { background02 = value; }
        }
        private System.Windows.Media.Brush background02;
        public System.Windows.Media.Brush Column_03_Background
        {
            get { return background03; }
            set { background03 = value; }
        }
        private System.Windows.Media.Brush background03;
        public System.Windows.Media.Brush Column_04_Background
        {
            get { return background04; }
            set { background04 = value; }
        }
        private System.Windows.Media.Brush background04;
        public System.Windows.Media.Brush Column_05_Background
        {
            get { return background05; }
            set { background05 = value; }
        }
        private System.Windows.Media.Brush background05;
        public System.Windows.Media.Brush Column_06_Background
        {
            get { return background06; }
            set { background06 = value; }
        }
        private System.Windows.Media.Brush background06;
        public System.Windows.Media.Brush Column_07_Background
        {
            get { return background07; }
            set { background07 = value; }
        }
        private System.Windows.Media.Brush background07;
        public System.Windows.Media.Brush Column_08_Background
        {
            get { return background08; }
            set { background08 = value; }
        }
        private System.Windows.Media.Brush background08;
        /// <inheritdoc/>
        protected override bool GetValue(int index, out CellValue value)
        {
            // Assumed found; only the default branch clears it, so every listed index returns true
            // whatever value is stored.
            bool found = true;
            // Example: GetValue(4, out v) takes case 4, copies Column_04_Value into v and returns
            // true, while GetValue(9, out v) or GetValue(-1, out v) lands in default.
            switch (index)
            {
                case 0:
                    value = Column_00_Value;
                    break;
                case 1:
                    value = Column_01_Value;
                    break;
                case 2:
                    value = Column_02_Value;
                    break;
                case 3:
                    value = Column_03_Value;
                    break;
                case 4:
                    value = Column_04_Value;
                    break;
                case 5:
                    value = Column_05_Value;
                    break;
                case 6:
                    value = Column_06_Value;
                    break;
                case 7:
                    value = Column_07_Value;
                    break;
                case 8:
                    value = Column_08_Value;
                    break;
                default:
                    // C# requires an out parameter to be assigned on every path, so a miss still
                    // writes default(CellValue) before returning false.
                    value = default(CellValue);
                    found = false;
                    break;
            }
            return found;
        }
        /// <inheritdoc/>
        protected override bool SetValue(int index, CellValue value)
        {
            // Uses the same index mapping as GetValue; the value is stored as given, with no check
            // on its content.
            bool found = true;
            switch (index)
            {
                case 0:
                    Column_00_Value = value;
                    break;
                case 1:
                    Column_01_Value = value;
                    break;
                case 2:
                    Column_02_Value = value;
                    break;
                case 3:
                    Column_03_Value = value;
                    break;
                case 4:
                    Column_04_Value = value;
                    break;
                case 5:
                    Column_05_Value = value;
                    break;
                case 6:
                    Column_06_Value = value;
                    break;
                case 7:
                    Column_07_Value = value;
                    break;
                case 8:
                    Column_08_Value = value;
                    break;
                default:
                    // An unknown index changes no field, and the false result is the only sign the
                    // write was dropped. For example, SetValue(12, v) returns false and leaves all
                    // nine values as they were.
                    found = false;
                    break;
            }
            return found;
        }
        /// <inheritdoc/>
        protected override bool GetText(int index, out string text)
        {
            // Reads the display string for a column: index 0 yields Text00 and index 8 yields
            // Text08.
            bool found = true;
            switch (index)
            {
                case 0:
                    text = Text00;
                    break;
                case 1:
                    text = Text01;
                    break;
                case 2:
                    text = Text02;
                    break;
                case 3:
                    text = Text03;
                    break;
                case 4:
                    text = Text04;
                    break;
                case 5:
                    text = Text05;
                    break;
                case 6:
                    text = Text06;
                    break;
                case 7:
                    text = Text07;
                    break;
                case 8:
                    text = Text08;
                    break;
                default:
                    // The out parameter must be assigned, so a miss yields null. A stored text may
                    // also be null, so callers must check the returned bool rather than the
                    // string.
                    text = null;
                    found = false;
                    break;
            }
            return found;
        }
        /// <inheritdoc/>
        protected override bool SetText(int index, string text)
        {
            // Writes the display string. This index mapping must stay aligned with the value and
            // background switches so that one index always names the same column.
            bool found = true;
            switch (index)
            {
                case 0:
                    Text00 = text;
                    break;
                case 1:
                    Text01 = text;
                    break;
                case 2:
                    Text02 = text;
                    break;
                case 3:
                    Text03 = text;
                    break;
                case 4:
                    Text04 = text;
                    break;
                case 5:
                    Text05 = text;
                    break;
                case 6:
                    Text06 = text;
                    break;
                case 7:
                    Text07 = text;
                    break;
                case 8:
                    Text08 = text;
                    break;
                default:
                    // Indexes outside 0 to 8 leave all nine texts unchanged and return false.
                    found = false;
                    break;
            }
            return found;
        }
        /// <inheritdoc/>
        protected override bool GetBackground(int index, out System.Windows.Media.Brush background)
        {
            // Reads the background brush for a column; a true result can still carry null if that
            // column's brush was never set.
            bool found = true;
            switch (index)
            {
                case 0:
                    background = Column_00_Background;
                    break;
                case 1:
                    background = Column_01_Background;
                    break;
                case 2:
                    background = Column_02_Background;
                    break;
                case 3:
                    background = Column_03_Background;
                    break;
                case 4:
                    background = Column_04_Background;
                    break;
                case 5:
                    background = Column_05_Background;
                    break;
                case 6:
                    background = Column_06_Background;
                    break;
                case 7:
                    background = Column_07_Background;
                    break;
                case 8:
                    background = Column_08_Background;
                    break;
                default:
                    // Here found is cleared before the out parameter is assigned, the reverse of
                    // the other getters. The order has no effect, since both run before the
                    // return.
                    found = false;
                    background = null;
                    break;
            }
            return found;
        }
        /// <inheritdoc/>
        protected override bool SetBackground(int index, System.Windows.Media.Brush background)
        {
            // Stores the brush reference for indexes 0 to 8; passing null clears that column's
            // background field.
            bool found = true;
            switch (index)
            {
                case 0:
                    Column_00_Background = background;
                    break;
                case 1:
                    Column_01_Background = background;
                    break;
                case 2:
                    Column_02_Background = background;
                    break;
                case 3:
                    Column_03_Background = background;
                    break;
                case 4:
                    Column_04_Background = background;
                    break;
                case 5:
                    Column_05_Background = background;
                    break;
                case 6:
                    Column_06_Background = background;
                    break;
                case 7:
                    Column_07_Background = background;
                    break;
                case 8:
                    Column_08_Background = background;
                    break;
                default:
                    found = false;
                    break;
            }
            // True means one of the nine background fields was assigned; false means the index
            // matched no column and nothing changed.
            return found;
        }
    }
}
