/*
 * Holds a ray's origin, direction and drawing layer as a mutable layered entity. The constructor
 * stores all three through the public setters without checking them, so null values pass through.
 */
namespace Geometry
{
	using DxfImport.Drawing;

	using MeldaZa.CoreAssets.DataExchange.ExternFormat;

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DXFX")]
	internal sealed class LayeredRay : IDrawingRay, ILayeredEntity
	{
		private IPoint direction;
		private IPoint origin;
		private IDrawingLayer layer;

		public IPoint Direction
		{
			get
			{
				return this.direction;
			}
			set
			{
				this.direction = value;
			}
		}

		public IPoint Origin
		{
			get
			{
				return this.origin;
			}
			set
			{
				this.origin = value;
			}
		}

		public IDrawingLayer Layer
		{
			get
			{
				return this.layer;
			}
			set
			{
				this.layer = value;
			}
		}

		public LayeredRay(DrawingPoint origin, DrawingPoint direction, IDrawingLayer layer)
		{
			this.Origin = origin;

			// Direction is stored exactly as given, with no normalizing or checking against
			// Origin.
			this.Direction = direction;

			this.Layer = layer;
		}
	}
}
