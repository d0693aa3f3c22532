using System;
using System.Collections.Generic;
using System.Linq;

namespace CoreUtilities
{
    static class TreeHelpers
    {
        /// <summary>
        /// Retrieves all the nodes from the given node up to the root by repeatedly retrieving the parent of each node.
        /// The returned list starts with the given node and ends with the root.
        /// </summary>
        /// <typeparam name="T">Type of the item the tree can contain</typeparam>
        /// <param name="node">Node to start from</param>
        /// <param name="parentSelector">Function that can return the parent of a node. Return null if node is the root.</param>
        /// <returns>Collection of all the nodes to reach the root from the given node</returns>
        public static ICollection<T> GetAncestors<T>(T node, Func<T, T> parentSelector)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (parentSelector == null)
                throw new ArgumentNullException("parentSelector");

            List<T> parentBranch = new List<T> { node };
            // Stops at the first null parent; a parent chain that loops never ends.
            for (var parent = parentSelector(node); parent != null; parent = parentSelector(parent))
                parentBranch.Add(parent);

            return parentBranch;
        }

        /// <summary>
        /// Traverses a tree from root following the children collection with no recursion.
        /// </summary>
        /// <typeparam name="T">Type of item containend in the tree</typeparam>
        /// <param name="roots">Root of the tree</param>
        /// <param name="childrenSelector">Function that returns the child collection of an item in the tree.</param>
        /// <param name="action">Action to execute while traversing the tree</param>
        public static void TraverseDepthFirst<T>(IEnumerable<T> roots, Func<T, IEnumerable<T>> childrenSelector, Action<T> action)
        {
            if (roots == null)
                throw new ArgumentNullException("roots");

            if (childrenSelector == null)
                throw new ArgumentNullException("childrenSelector");

            if (action == null)
                throw new ArgumentNullException("action");

            var stack = new Stack<T>();

            // Each root is fully walked before the next, giving pre-order across all roots.
            foreach (var root in roots)
            {
                stack.Push(root);

                while (stack.Count > 0)
                {
                    var currentItem = stack.Pop();

                    // The action runs before children are read, so it may change the children that
                    // get visited.
                    action(currentItem);

                    var children = childrenSelector(currentItem);

                    // A null child collection is treated as a leaf.
                    if (children == null) continue;

                    var childrenNodes = children.ToList();
                    // Pushing in reverse makes the first child pop first, keeping document order
                    // without recursion.
                    childrenNodes.Reverse();
                    stack.PushRange(childrenNodes);
                }
            }
        }

        public static void PushRange<T>(this Stack<T> stack, IEnumerable<T> items)
        {
            if (stack == null)
                throw new ArgumentNullException("stack");

            if (items == null)
                throw new ArgumentNullException("items");

            foreach (var item in items)
                stack.Push(item);
        }
    }
}
