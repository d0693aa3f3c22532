/*
 * Collects selection candidates by kind in five separate lists that callers fill directly. Each
 * list is fixed per instance, but its contents can change, and duplicates are not prevented.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.Products.Wall.Model.Entities;

namespace WallSelectionHelpers
{
    internal sealed class SelectionSet
    {
        public List<NodeModel> Nodes
        {
            get
            {
                return nodes;
            }
        }

        public List<ShapeModel> Slabs
        {
            get
            {
                return slabs;
            }
        }

        public List<GridLineModel> Grid
        {
            get
            {
                return grid;
            }
        }

        /// <summary>
        /// Holds ShapeModel items like Slabs, but in its own list.
        /// </summary>
        public List<ShapeModel> AreaLoads
        {
            get
            {
                return areaLoads;
            }
        }

        public List<LinearObjectModel> LinearObjects
        {
            get
            {
                return linearObjects;
            }
        }

        private readonly List<NodeModel> nodes = new List<NodeModel>();

        private readonly List<ShapeModel> slabs = new List<ShapeModel>();

        private readonly List<GridLineModel> grid = new List<GridLineModel>();

        private readonly List<ShapeModel> areaLoads = new List<ShapeModel>();

        private readonly List<LinearObjectModel> linearObjects = new List<LinearObjectModel>();

        /// <summary>
        /// True when any of the five lists is non-empty; SelectAtPoint uses it to stop at the first
        /// kind that produced a hit.
        /// </summary>
        public bool HasAnyItems()
        {
            return Nodes.Any() || Slabs.Any() || Grid.Any() || AreaLoads.Any() || LinearObjects.Any();
        }
    }
}
