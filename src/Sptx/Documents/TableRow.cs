/*
 * Holds one table row as an ordered list of cell values. Cell i belongs to header column i, which
 * is how Table2 builds its columns, and comments on the row are kept as children.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;

namespace Sptx.Documents
{
    public sealed class TableRow : Node
    {
        private readonly List<Value> _values;

        public TableRow(IEnumerable<Value> values)
        {
            _values = values.ToList();
        }

        public TableRow(IEnumerable<Value> values, IEnumerable<Comment> comments) : this(values)
        {
            Children.AddRange(comments);
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made through it change the row.
        /// </summary>
        public List<Value> Cells
        {
            get { return _values; }
        }
    }
}
