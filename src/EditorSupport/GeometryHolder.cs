/*
 * Wraps one shape geometry store, given at construction, and hands that same instance back through
 * a read-only property.
 */
namespace EditorSupport
{
    internal sealed class GeometryHolder: IGeometryHolder
    {
        private readonly IShapeGeometryStore geometry;

        public GeometryHolder(IShapeGeometryStore geometry)
        {
            this.geometry = geometry;
        }

        public IShapeGeometryStore Geometry
        {
            get
            {
                return geometry;
            }
        }
    }
}
