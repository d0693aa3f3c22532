/*
 * Represents a named table in the document tree. A single Children list holds any leading
 * comments, then the header, then the rows. Header, rows and comments are found by filtering that
 * list by type. Columns are read by position or by case-insensitive name, by pairing the header's
 * column index with the same cell index in each row.
 */
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using Validation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Sptx.Documents
{
    [DebuggerDisplay("Table: {Name.Name}")]
    public sealed class Table2 : Node, INamedElement
    {
        private readonly Identifier _name;
        public Table2(Identifier name, TableHeader2 colHeader, IEnumerable<TableRow> rows) : this(name)
        {
            Children.Add(colHeader);
            Children.AddRange(rows);
        }
        /// <summary>
        /// Inserting at index 0 places the comments before the header and rows that the chained
        /// constructor has already added.
        /// </summary>
        public Table2(Identifier name, TableHeader2 colHeader, IEnumerable<TableRow> rows, IEnumerable<Comment> innerComments)
            : this(name, colHeader, rows)
        {
            Children.InsertRange(0, innerComments);
        }
        public Table2(Identifier name)
        {
            _name = name;
        }
        public Table2(Identifier name, IEnumerable<Comment> innerComments) : this(name)
        {
            Children.InsertRange(0, innerComments);
        }
        public Table2(Identifier name, IEnumerable<Node> content) : this(name)
        {
            Children.AddRange(content);
        }
        public Identifier Name
        {
            get { return _name; }
        }
        /// <summary>
        /// Nothing in this class sets it, so it is null until a caller assigns it.
        /// </summary>
        public FilePosition EndPosition { get; set; }
        public Comment? CommentAtBegin { get; set; }
        public Comment? CommentAtEnd { get; set; }
        /// <summary>
        /// Uses the first TableHeader2 child; if there is none, colHeader is null and the method
        /// returns false.
        /// </summary>
        public bool TryGetHeader(out TableHeader2? colHeader)
        {
            colHeader = Children.OfType<TableHeader2>().FirstOrDefault();
            return colHeader != null;
        }
        public List<TableRow> GetRows()
        {
            return Children.OfType<TableRow>().ToList();
        }
        /// <summary>
        /// An index outside 0 to ColumnNames.Count minus one returns false with both outputs null.
        /// Every row must hold a cell at index, because row.Cells[index] throws for a shorter row.
        /// </summary>
        public bool TryGetColumn(int index, out Identifier? columnName, out List<Value>? values)
        {
            values = null;
            columnName = null;
            if (!TryGetHeader(out var header))
            {
                return false;
            }
            if (index >= 0 && index < header.ColumnNames.Count)
            {
                columnName = header.ColumnNames[index];
                values = GetRows().Select(row => row.Cells[index]).ToList();
                return true;
            }
            return false;
        }
        public bool TryGetColumn(string columnName, out Identifier? identifier, out List<Value>? values)
        {
            values = null;
            identifier = null;
            if (!TryGetHeader(out var header))
            {
                return false;
            }
            // FindIndex returns the first match, or -1 when nothing matches, and the range check
            // in the other overload turns -1 into false. For columns Id and Name, the text "name"
            // gives index 1.
            var colIdx = header.ColumnNames.FindIndex(colName => StringHelpers.EqualsIgnoreCase(colName.Name, columnName));
            return TryGetColumn(colIdx, out identifier, out values);
        }
        /// <summary>
        /// Returns only comments that are direct children, not those held by the header or by rows.
        /// </summary>
        public List<Comment> GetComments()
        {
            return Children.OfType<Comment>().ToList();
        }
    }
}
