/*
 * Holds a whole parsed document: one root block plus the comments found before and after it. The
 * comment lists start empty and can be replaced entirely; Root stays null until it is assigned.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;

namespace Sptx.Documents
{
    /// <summary>
    /// Root has no default value, so callers must check it or assign it first.
    /// </summary>
    public sealed class SptxDocument
    {
        private Block2 _root;
        public Block2 Root
        {
            get { return _root; }
            set { _root = value; }
        }

        private List<Comment> _commentsBeforeRoot = new List<Comment>();
        public List<Comment> CommentsBeforeRoot
        {
            get { return _commentsBeforeRoot; }
            set { _commentsBeforeRoot = value; }
        }

        private List<Comment> _commentsAfterRoot = new List<Comment>();
        public List<Comment> CommentsAfterRoot
        {
            get { return _commentsAfterRoot; }
            set { _commentsAfterRoot = value; }
        }
    }
}
