/*
 * Base type of the document tree; every node starts with an empty Children list.
 */
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Model
{
    public abstract class Node
    {
        /// <summary>
        /// Subclasses may replace the whole list through the protected setter, and Block2 does.
        /// </summary>
        public List<Node> Children { get; protected set; } = new List<Node>();
    }
}
