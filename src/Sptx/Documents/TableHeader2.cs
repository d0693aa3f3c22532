/*
 * Holds a table's column names in order as a tree node. Its Children hold only the comments
 * attached to the header, and Table2 reads column indexes from ColumnNames.
 */
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using System.Collections.Generic;
using System.Linq;

namespace Sptx.Documents
{
    public sealed class TableHeader2 : Node
    {
        private readonly List<Identifier> _columnNames;

        /// <summary>
        /// The names are copied into a list that this header owns.
        /// </summary>
        public TableHeader2(IEnumerable<Identifier> columnNames)
        {
            _columnNames = columnNames.ToList();
        }

        public TableHeader2(IEnumerable<Identifier> columnNames, IEnumerable<Comment> comments) : this(columnNames)
        {
            Children.AddRange(comments);
        }
        public List<Identifier> ColumnNames
        {
            get { return _columnNames; }
        }
    }
}
