/*
 * Describes one grid line for rendering: its label, spacing, location value and whether it is
 * horizontal.
 */
using System.Drawing;
using System.Windows.Media;
using devDept.Eyeshot.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using Color = System.Windows.Media.Color;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    public sealed class GridRendererRenderData : IGridRendererRenderData
    {
        public string Label { get; set; }
        public double Spacing { get; set; }
        public double Location { get; set; }
        public bool IsHorizontal { get; set; }
    }
}
