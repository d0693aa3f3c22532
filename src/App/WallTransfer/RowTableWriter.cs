/*
 * Keeps a table's rows in memory as object arrays, hands out each row's list position as its
 * index, and returns the list itself as the table content.
 */
using System.Collections.Generic;
using AldaRen.brivaNix.Business;

namespace App.WallTransfer
{
    internal sealed class RowTableWriter : TableStorage
    {
        // internal member objects correspond with indexes.
        private List<object[]> _rows = new List<object[]>();

        #region Constructors

        internal RowTableWriter(TableCode poTable) : base(poTable)
        {
        }

        #endregion

        #region Abstract Function Specifications

        internal override int AddRow(object[] poRowValues)
        {
            _rows.Add(poRowValues);
            // Returns the inherited RowCount before incrementing it, so the result equals the new
            // row's list index while RowCount equals the number of rows added before.
            return RowCount++;
        }

        internal override object[] ReadRow(int rowIndex)
        {
            return _rows[rowIndex];
        }

        internal override object[] ReadAllRows()
        {
            // Advances CurrentRowIndex first and then returns that single row.
            return ReadRow(++CurrentRowIndex);
        }

        internal override object GetContent()
        {
            return _rows;
        }

        #endregion
    }
}
