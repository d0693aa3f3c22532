/*
 * Reports parse-tree nodes that deserialization never handled. It gathers the unhandled
 * properties, tables and blocks under a node and skips those inside table containers or directly
 * under another unhandled node. It then throws one ParseException listing the rest, or returns
 * silently if none remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SptxLoading;
using Sptx.Documents;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer
{
    public sealed class UnrecognizedNodesHelper
    {
        /// <summary>
        /// Throw error if node not exist in the two lists
        /// </summary>
        /// <param name="node"></param>
        /// <param name="handledNodes"></param>
        /// <param name="tablesContainerRoot"></param>
        public static void FindUnrecognizedNodes(Node node, HashSet<Node> handledNodes, HashSet<Node> tablesContainerRoot)
        {
            // Starts from node itself and follows only Property, Table2 and Block2 children, so
            // other node kinds and anything beneath them are never candidates.
            var candidateNodes = new List<Node>() { node }.FlattenHierarchy(x => x.Children.Where(child => child is Property || child is Table2 || child is Block2)).ToList();
            var tableNodes = tablesContainerRoot.FlattenHierarchy(x => x.Children).ToHashSet();
            var unknownNodes = candidateNodes.Where(n => !handledNodes.Contains(n)).ToList();
            // Flags entries to drop; they are removed only after the pair loop so indexes stay
            // stable while comparing.
            var ignoredIndexes = new bool[unknownNodes.Count];
            for (var i = 0; i < unknownNodes.Count; i++)
            {
                var node1 = unknownNodes[i];
                if (tableNodes.Contains(node1))
                {
                    ignoredIndexes[i] = true;
                }
                // Each pair is compared once. A node whose direct parent is also unknown is
                // dropped, so an unrecognized block B holding an unrecognized property P yields
                // one error, for B. Only direct children count: P under a handled block inside B
                // is still reported.
                for (var j = i + 1; j < unknownNodes.Count; j++)
                {
                    var node2 = unknownNodes[j];
                    if (node1.Children.Contains(node2) || tableNodes.Contains(node2))
                    {
                        ignoredIndexes[j] = true;
                    }
                    if (node2.Children.Contains(node1) || tableNodes.Contains(node1))
                    {
                        ignoredIndexes[i] = true;
                    }
                }
            }
            // Removes from the end so earlier indexes stay valid.
            for (int i = unknownNodes.Count - 1; i >= 0; i--)
            {
                if (ignoredIndexes[i])
                {
                    unknownNodes.RemoveAt(i);
                }
            }
            var errors = new List<ParseError>();
            foreach (var unknownNode in unknownNodes)
            {
                // Only the three reportable kinds add errors; a node of another kind stays in the
                // list silently.
                switch (unknownNode)
                {
                    case Property property:
                        {
                            errors.Add(new ParseError($"Unrecognized property '{property.Name.Name}'", property.Name.Position));
                            break;
                        }
                    case Block2 block:
                        {
                            errors.Add(new ParseError($"Unrecognized block '{block.Name.Name}'", block.Name.Position));
                            break;
                        }
                    case Table2 table:
                        {
                            errors.Add(new ParseError($"Unrecognized table '{table.Name.Name}'", table.Name.Position));
                            break;
                        }
                }
            }
            // All errors are thrown together, so every unrecognized node is reported at once.
            if (errors.Any())
            {
                throw new ParseException(errors);
            }
        }
    }
}
