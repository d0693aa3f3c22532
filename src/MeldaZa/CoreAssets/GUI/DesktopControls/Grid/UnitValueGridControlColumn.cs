using MeldaZa.CoreAssets.Units.Formatters;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Grid
{
    /// <summary>
    /// A data column of unit values: the formatter its cells show their values with, and whether
    /// a zero shows as an empty cell.
    /// </summary>
    public class UnitValueGridControlColumn : GridViewDataColumn
    {
        public IUnitValueFormatter UnitValueFormatter { get; set; }

        public bool ShowZeroAsEmptyString { get; set; }

        public bool ShowZeroAsEmptyCell { get; set; }

        public object ToolTip { get; set; }
    }
}
