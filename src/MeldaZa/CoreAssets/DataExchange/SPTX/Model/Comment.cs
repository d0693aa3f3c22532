/*
 * Represents one comment from the source text, together with where it was found, as a node that
 * other nodes can hold among their children.
 */
using System.Diagnostics;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Model
{
    [DebuggerDisplay("Comment: {Content}")]
    public sealed class Comment : Node
    {
        private readonly string _content;

        private readonly FilePosition _pos;

        /// <summary>
        /// The text is stored exactly as given and is not trimmed or checked.
        /// </summary>
        public Comment(string content, FilePosition position)
        {
            _content = content;
            _pos = position;
        }

        public string Content
        {
            get { return _content; }
        }

        public FilePosition Position
        {
            get { return _pos; }
        }
    }

}
