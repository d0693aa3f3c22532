/*
 * Pairs a drawing point with an optional arc segment as a mutable vertex; both values stay
 * settable after construction.
 */
namespace Geometry
{
	using DxfImport.Drawing;

	using MeldaZa.CoreAssets.DataExchange.ExternFormat;

	internal sealed class ArcVertex : IVertex
	{
		private ArcSegment arc;
		private IPoint point;

		public ArcSegment Arc
		{
			get
			{
				return this.arc;
			}
			set
			{
				this.arc = value;
			}
		}

		public IPoint Point
		{
			get
			{
				return this.point;
			}
			set
			{
				this.point = value;
			}
		}

		public ArcVertex(DrawingPoint point)
		{
			this.Point = point;

			// Arc is null for a vertex built from a point alone, so readers of Arc must allow for
			// that.
			this.Arc = null;
		}

		public ArcVertex(DrawingPoint point, DrawingArc arc)
		{
			this.Point = point;

			this.Arc = arc;
		}
	}
}
