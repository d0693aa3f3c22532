/*
 * A SegmentData that also records which grid line it belongs to, built from 2D or 3D endpoints or
 * copied from another segment.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    public sealed class GridLineSegment : SegmentData
    {
        #region Fields
        
        #endregion
        #region Ctors

        public GridLineSegment(Point startPoint, Point endPoint) : base(startPoint, endPoint)
        {
        }

        public GridLineSegment(Point3D startPoint, Point3D endPoint) : base(startPoint, endPoint)
        {
        }

        public GridLineSegment(SegmentData segmentData) : base(segmentData)
        {
        }

        #endregion

        /// <summary>
        /// The constructors never set this, so it stays null until the creator assigns it.
        /// </summary>
        public IGridLine GridLine { get; set; }
    }
}
