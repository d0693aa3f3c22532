/*
 * Records which shapes overlap as an undirected relation. Add stores each pair in both directions,
 * so HasIntersections then reports true for either shape.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.Geometry.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry
{
    internal sealed class ShapesIntersectionContainer
    {
        readonly Dictionary<ShapeData, HashSet<ShapeData>> intersections = new Dictionary<ShapeData, HashSet<ShapeData>>();

        public void Add(ShapeData shape1, ShapeData shape2)
        {
            AddInternal(shape1, shape2);
            AddInternal(shape2, shape1);
        }

        public bool HasIntersections(ShapeData shape)
        {
            // Returns false for a shape that was never added, without throwing.
            return intersections.TryGetValue(shape, out HashSet<ShapeData> result) && result.Any();
        }

        private void AddInternal(ShapeData shape1, ShapeData shape2)
        {
            if (!intersections.TryGetValue(shape1, out HashSet<ShapeData> container))
            {
                container = new HashSet<ShapeData>();
                intersections[shape1] = container;
            }

            // Adding a pair that is already present has no effect.
            container.Add(shape2);
        }
    }
}
