/*
 * Represents a named block in the document tree. Its children are properties, tables and inner
 * blocks in source order. Typed views filter the single Children list instead of keeping separate
 * collections, and the comments directly before and after the block are held outside that list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;

namespace Sptx.Documents
{
    [DebuggerDisplay("Block: {Name.Name}")]
    public sealed class Block2 : Node, INamedElement
    {
        private readonly Identifier _name;

        public Block2(Identifier name) : this(name, Array.Empty<Node>())
        { }

        /// <summary>
        /// The children are copied into a new list, so later changes to the caller's sequence do
        /// not reach the block.
        /// </summary>
        public Block2(Identifier name, IEnumerable<Node> children)
        {
            _name = name;
            Children = children.ToList();
        }

        public Identifier Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Filtered each time it is enumerated, so it follows later changes to Children and keeps
        /// source order; Tables and InnerBlocks work the same way.
        /// </summary>
        public IEnumerable<Property> Properties
        {
            get
            {
                return Children.OfType<Property>();
            }
        }

        public IEnumerable<Table2> Tables
        {
            get
            { 
                return Children.OfType<Table2>();
            }
        }

        public IEnumerable<Block2> InnerBlocks
        {
            get
            {
                return Children.OfType<Block2>();
            }
        }

        /// <summary>
        /// These two comments are not part of Children, so the typed views and a walk of the tree
        /// do not see them.
        /// </summary>
        public Comment? CommentAtBegin { get; set; }
        public Comment? CommentAtEnd { get; set; }
    }
}
