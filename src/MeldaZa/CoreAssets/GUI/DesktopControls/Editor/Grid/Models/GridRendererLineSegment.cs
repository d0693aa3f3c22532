/*
 * A SegmentData that also carries a GridLine reference to an IGridRendererRenderData.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    public sealed class GridRendererLineSegment : SegmentData
    {
        /// <summary>
        /// The constructors only forward to the matching SegmentData constructors, so GridLine
        /// stays null until it is set.
        /// </summary>
        public GridRendererLineSegment(Point startPoint, Point endPoint) : base(startPoint, endPoint)
        {
        }

        public GridRendererLineSegment(Point3D startPoint, Point3D endPoint) : base(startPoint, endPoint)
        {
        }

        public GridRendererLineSegment(SegmentData segmentData) : base(segmentData)
        {
        }

        public IGridRendererRenderData GridLine { get; set; }
    }
}
