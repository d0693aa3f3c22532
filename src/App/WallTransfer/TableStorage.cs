/*
 * Base for one table's row store: the constructor fetches the table's columns from TableSchemas,
 * and subclasses add rows, keep RowCount and CurrentRowIndex up to date, and return their content
 * from GetContent.
 */
using AldaRen.brivaNix.Business;


namespace App.WallTransfer
{
    internal abstract class TableStorage
    {
        private readonly TableCode code;
        private readonly int columnCount;
        private readonly TableColumn[] columns;
        /// <summary>
        /// Starts at -1 so that, once a subclass increments it, the first added row gets index 0,
        /// as in TextStorage.
        /// </summary>
        private int currentRowIndex = -1;
        private int rowCount;

        internal TableStorage( TableCode code )
        {
            this.code = code;
            this.columns = TableSchemas.GetColumns( this.Code );
            this.columnCount = this.Columns.Length;
        }

        internal TableCode Code => this.code;
        internal int ColumnCount => this.columnCount;
        internal TableColumn[] Columns => this.columns;

        protected internal int RowCount
        {
            get { return this.rowCount; }
            protected set { this.rowCount = value; }
        }

        protected internal int CurrentRowIndex
        {
            get { return this.currentRowIndex; }
            protected set { this.currentRowIndex = value; }
        }

        internal abstract int AddRow( object[] values );
        internal abstract object[] ReadRow( int rowIndex );
        internal abstract object[] ReadAllRows();
        internal abstract object GetContent();
    }
}
