using System.Collections.Generic;
using MeldaZa.CoreAssets.DataExchange.ExternFormat;

namespace DxfImport.Drawing
{
    /// <summary>
    /// The drawing read from a DXF file: its circles, polylines, layers and unit.
    /// </summary>
    internal sealed class bsj : bry
    {
        public List<bsb> Circles { get; } = new List<bsb>();

        public List<bsn> Polylines { get; } = new List<bsn>();

        public List<bsh> Layers { get; } = new List<bsh>();

        public ExternDrawingUnit DrawingUnit { get; set; }
    }
}
