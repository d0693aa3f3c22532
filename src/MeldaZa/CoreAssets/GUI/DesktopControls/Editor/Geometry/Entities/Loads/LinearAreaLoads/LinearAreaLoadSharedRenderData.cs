/*
 * Holds settings common to every load in one factory call: the 2D flag, layer offsets, scale,
 * material, color and the largest Wz magnitude.
 */
using System.Drawing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads
{
    public sealed class LinearAreaLoadSharedRenderData
    {
        public bool Is2D { get; set; }

        public double UniformAreaLoadPolygonLayerOffset { get; set; }

        public double UniformAreaLoadArrowsLayerOffset { get; set; }

        public double LinearAreaLoadPolygonLayerOffset { get; set; }

        public double LinearAreaLoadArrowsLayerOffset { get; set; }

        public double Scale { get; set; }

        public string MaterialName { get; set; }

        public Color WireframeColor { get; set; }

        public double MaxAbsWzLoadValue { get; set; }
    }
}
