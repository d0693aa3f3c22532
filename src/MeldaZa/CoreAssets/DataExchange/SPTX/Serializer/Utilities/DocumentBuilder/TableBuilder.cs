using System.IO;
using System.Linq;
using Helpers;
using Sptx.Documents;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities.DocumentBuilder
{
	/// <summary>
	/// A helper class to build tables for the report
	/// </summary>
	public sealed class TableBuilder
	{
		/// <summary>
		/// Kept so that every added row can be checked against the header width.
		/// </summary>
		private readonly string[] _columnNames;
		private readonly Table2 _table;

		/// <summary>
		/// The header is added at construction, so it is always the table's first child and comes
		/// before every row.
		/// </summary>
		public TableBuilder( string tableName , params string[] columnNames )
		{
			_columnNames = columnNames;
			_table = new Table2( new Identifier( tableName , FilePosition.Empty ) );
			_table.Children.Add( BuildHeader( columnNames ) );
		}

		/// <summary>
		/// Returns the table document object holding the collected values
		/// </summary>
		public Table2 GetTable()
		{
			return _table;
		}

		/// <summary>
		/// Adds a new row of the specified values to the table
		/// </summary>
		public TableBuilder AddRow( params object[] values )
		{
			var dataRow = BuildRow( values );
			_table.Children.Add( dataRow );
			return this;
		}

		/// <summary>
		/// A table with no columns is rejected at construction, before any row can be added.
		/// </summary>
		private TableHeader2 BuildHeader( string[] columnNames )
		{
			if ( columnNames.Length == 0 ) {
				throw new InvalidDataException( "The table should have at least one column header specified" );
			}

			Identifier[] columnIdentifiers = columnNames.Select( c => new Identifier( c , FilePosition.Empty ) ).ToArray();
			return new TableHeader2( columnIdentifiers );
		}

		private TableRow BuildRow( object[] values )
		{
			// Rows must match the header width exactly. Reading cells relies on a column's index
			// being the same in the header and in each row.
			if ( values.Length != _columnNames.Length ) {
				throw new InvalidDataException( "Number of values does not match the number of table columns" );
			}

			var rowValues = values.Select( v => ValueFactory.ToValue( v ) );
			return new TableRow( rowValues );
		}
	}
}
