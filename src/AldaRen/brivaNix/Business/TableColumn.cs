/*
 * Holds one schema column as a name and a ColumnType; outside code can read both but can set them
 * only through Create, which is how the schema table builds every column.
 */
namespace AldaRen.brivaNix.Business
{
    internal struct TableColumn
    {
        private ColumnType columnType;
        private string columnName;

        internal ColumnType ColumnType
        {
            get { return this.columnType; }
            private set { this.columnType = value; }
        }

        internal string ColumnName
        {
            get { return this.columnName; }
            private set { this.columnName = value; }
        }

        internal static TableColumn Create( string name, ColumnType type )
        {
            return new TableColumn() { ColumnName = name, ColumnType = type };
        }
    }
}
