/*
 * Combines the point loads of nodes that lie within a tolerance distance of each other. Nodes are
 * scanned in input order. Each unprocessed node takes in the point loads of later, still
 * unprocessed nodes close to it. Its own list is then replaced by per-load-case sums, and the
 * nodes it took in are left out of the result. Kept nodes are changed in place and returned in the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;

namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Loads
{
    /// <summary>
    /// Merges the point loads ocurring at nodes that are within a predefined distance (merging tolerance)
    /// </summary>
    public sealed class PointLoadMerger
    {
        private readonly double _mergingTolerance;

        public PointLoadMerger(double mergingTolerance)
        {
            _mergingTolerance = mergingTolerance;
        }

        /// <summary>
        /// Merges the conflicting point loads
        /// </summary>
        /// <param name="nodes">Nodes for the merging</param>
        /// <returns>Nodes with merged loads</returns>
        public List<Node> MergeCoincidentNodes(IEnumerable<Node> nodes)
        {
            var nodesToProcess = nodes.ToList();
            var result = new List<Node>();
            var processedNodes = new HashSet<Node>();
            for (var i = 0; i < nodesToProcess.Count; i++)
            {
                var node = nodesToProcess[i];
                //The node is already processed, skip it
                if (processedNodes.Contains(node))
                    continue;
                // Closeness is measured only to the current node and does not chain. With
                // tolerance 1 and nodes at x = 0, 0.8 and 1.6, the first node takes in the second
                // but not the third. The third is then handled on its own pass.
                var tailNodes = nodesToProcess.Skip(i + 1).Where(n => !processedNodes.Contains(n) && AreNodesCloseEnough(n, node)).ToList();
                var assignments = tailNodes.SelectMany(n => n.Assignments.PointLoads).Concat(node.Assignments.PointLoads);
                var mergedLoads = MergeLoadCaseAssignments(assignments);
                // Only the kept node's list is rewritten; the nodes taken in keep their own load
                // objects unchanged.
                node.Assignments.PointLoads.Clear();
                node.Assignments.PointLoads.AddRange(mergedLoads);
                result.Add(node);
                processedNodes.AddRange(tailNodes);
            }
            return result;
        }

        private bool AreNodesCloseEnough(Node other, Node node)
        {
            var dx = other.Location.X - node.Location.X;
            var dy = other.Location.Y - node.Location.Y;
            // Compares squared distances rounded to 7 decimals, so no square root is needed. A
            // node exactly at the tolerance counts as close.
            return (System.Math.Round(dx * dx + dy * dy, 7) <= System.Math.Round(_mergingTolerance * _mergingTolerance, 7));
        }

        /// <summary>
        /// Merges the assignments of the same load case
        /// </summary>
        /// <param name="assignments">Assignments to merge by load case</param>
        /// <returns>List of merged load assignments</returns>
        private List<PointLoadAssignment> MergeLoadCaseAssignments(IEnumerable<PointLoadAssignment> assignments)
        {
            var mergedAssignments = new List<PointLoadAssignment>();
            // Produces one merged assignment per LoadCase, in first-seen order, with the later
            // nodes' loads coming before the kept node's own. All seven components are summed, so
            // Px values of 2 and 3 in case A give 5.
            foreach (var loadCaseGroup in assignments.GroupBy(assignment => assignment.LoadCase))
            {
                var mergedAssignment = new PointLoadAssignment
                {
                    LoadCase = loadCaseGroup.Key
                };
                foreach (var assignment in loadCaseGroup)
                {
                    mergedAssignment.Px = mergedAssignment.Px + assignment.Px;
                    mergedAssignment.Py += assignment.Py;
                    mergedAssignment.Pz += assignment.Pz;

                    mergedAssignment.Ez += assignment.Ez;
                    mergedAssignment.Mx += assignment.Mx;
                    mergedAssignment.My += assignment.My;
                    mergedAssignment.Mz += assignment.Mz;
                }
                mergedAssignments.Add(mergedAssignment);
            }
            return mergedAssignments;
        }
    }
}
