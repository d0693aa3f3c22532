/*
 * Holds the selected ids of nodes, slabs, linear objects, grid items and area loads in five
 * separate sets. The properties return the live sets, and adding an id that is already present
 * leaves its set unchanged.
 */
using System.Collections.Generic;

namespace Palettes
{
    public sealed class SelectionSets
    {
        private readonly HashSet<int> _nodes = new HashSet<int>();

        private readonly HashSet<int> _slabs = new HashSet<int>();

        private readonly HashSet<int> _linearObjects = new HashSet<int>();

        private readonly HashSet<int> _grid = new HashSet<int>();

        private readonly HashSet<int> _areaLoads = new HashSet<int>();

        public HashSet<int> Nodes => _nodes;

        public HashSet<int> Slabs => _slabs;

        public HashSet<int> LinearObjects => _linearObjects;

        public HashSet<int> Grid => _grid;

        public HashSet<int> AreaLoads => _areaLoads;
    }
}
