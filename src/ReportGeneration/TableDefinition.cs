/*
 * Pairs a table name with a row list. Both can be reset later, and neither is checked for null.
 */
using MeshLoading;

namespace ReportGeneration;

internal sealed class TableDefinition<T>
{
	private string _tableName;
	private RowedList<T> _itemsTable;

	public TableDefinition(string tableName, RowedList<T> itemsTable)
	{
		this.TableName = tableName;
		this.ItemsTable = itemsTable;
	}

	public string TableName { get => _tableName; set => _tableName = value; }
	public RowedList<T> ItemsTable { get => _itemsTable; set => _itemsTable = value; }
}
