/*
 * Records an undirected relation between shapes as adjacency sets keyed by shape, and answers
 * whether a given shape has any related shape.
 */
using System.Collections.Generic;
using System.Linq;

namespace ShapeRelations
{
    using MeldaZa.CoreAssets.Geometry.Data;

    internal sealed class ShapeRelationMap
    {
        private readonly Dictionary<ShapeData, HashSet<ShapeData>> poConnections = new Dictionary<ShapeData, HashSet<ShapeData>>();

        public void RelateShapes(ShapeData s1, ShapeData s2)
        {
            // Both directions are stored so HasRelations sees the link from either shape. The sets
            // make a repeated pair harmless.
            AddRelation(s1, s2);
            AddRelation(s2, s1);
        }

        public bool HasRelations(ShapeData s)
        {
            // A shape never passed to RelateShapes has no entry and yields false.
            if (poConnections.TryGetValue(s, out var s1))
            {
                return s1.Any();
            }
            return false;
        }

        private void AddRelation(ShapeData s1, ShapeData s2)
        {
            if (!poConnections.TryGetValue(s1, out var s))
            {
                s = new HashSet<ShapeData>();
                poConnections[s1] = s;
            }
            s.Add(s2);
        }
    }
}
