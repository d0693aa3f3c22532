using System.Collections.Generic;
using MeldaZa.CoreAssets.DataExchange.ExternFormat;

namespace DxfImport.Drawing
{
    /// <summary>
    /// The drawing read from a DXF file: its circles, polylines, layers and unit.
    /// </summary>
    internal sealed class DxfDrawing : IDrawing
    {
        public List<DrawingCircle> Circles { get; } = new List<DrawingCircle>();

        public List<DrawingPolyline> Polylines { get; } = new List<DrawingPolyline>();

        public List<DrawingLayer> Layers { get; } = new List<DrawingLayer>();

        public ExternDrawingUnit DrawingUnit { get; set; }
    }
}
