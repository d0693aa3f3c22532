/*
 * Reads typed cell values from a parsed Table2 by column name and zero-based row index, and
 * reports every failure as a ParseException with a source position. Each typed getter calls the
 * private GetValue, which finds the header column case-insensitively, fetches the row through
 * GetRow and bounds-checks the cell. The getter then tests the runtime Value subtype and unwraps
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sptx.Documents;
using Sptx.ValueTypes;
using SptxLoading;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using Validation;
using Value = MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values.Value;

namespace BlockAccessors
{
	internal static class CellExtensions
	{
		public static string GetStringCell( this Table2 spTable , string columnName , int rowNumber )
		{
			Value value = GetValue( spTable , columnName , rowNumber );
			if ( ! ( value is StringValue stringValue ) ) {
				throw new ParseException( $"The cell at row #{rowNumber}, column `{columnName}` has invalid data type, expected `string`", value.Position );
			}

			return stringValue.Value;
		}

		public static int GetIntCell( this Table2 spTable , string columnName , int rowNumber )
		{
			Value value = GetValue( spTable , columnName , rowNumber );
			if ( ! ( value is IntegerValue integerValue ) ) {
				throw new ParseException( $"The cell at row #{rowNumber}, column `{columnName}` `has invalid data type, expected `integer`", value.Position );
			}

			return integerValue.Value;
		}

		/// <summary>
		/// Integer cells are accepted and widened, so a cell holding 3 returns 3.0.
		/// </summary>
		public static double GetDoubleCell( this Table2 spTable , string columnName , int rowNumber )
		{
			Value value = GetValue( spTable , columnName , rowNumber );
			switch ( value ) {
				case DoubleValue doubleValue: return doubleValue.Value;
				case IntegerValue integerValue: return integerValue.Value;
				default: throw new ParseException( $"The cell at row #{rowNumber}, column `{columnName}` has invalid data type, expected `double`", value.Position );
			}
		}

		/// <summary>
		/// A non-integer cell and an integer outside expectedValues give the same invalid-value
		/// error. With expectedValues {0, 1} and a cell of 2, the message ends "expected 0 or 1".
		/// An empty expectedValues array makes every call throw.
		/// </summary>
		public static int GetIntCellOneOf( this Table2 spTable , string columnName , int rowNumber , params int[] expectedValues )
		{
			Value value = GetValue( spTable , columnName , rowNumber );
			bool isTargetValue = value is IntegerValue integerValue && expectedValues.Contains( integerValue.Value );
			if ( ! isTargetValue ) {
				string toStringParams = string.Join( " or " , expectedValues );
				throw new ParseException( $"The cell at row #{rowNumber}, column `{columnName}` has invalid value, expected {toStringParams}" , value.Position );
			}

			// The cast cannot fail, because isTargetValue is true only for an IntegerValue.
			return ( (IntegerValue) value ).Value;
		}

		public static int GetRowCount( this Table2 spTable )
		{
			return spTable.GetRows().Count;
		}

		public static TableRow GetRow( this Table2 spTable , int rowNumber )
		{
			List<TableRow> rows = spTable.GetRows();
			// Only an index at or past the row count is turned into a ParseException here.
			if ( rows.Count <= rowNumber ) {
				throw new ParseException( $"Unable to get row #{rowNumber} from table {spTable.Name.Name}" , spTable.Name.Position );
			}

			return rows[ rowNumber ];
		}

		private static Value GetValue( this Table2 spTable , string columnName , int rowNumber )
		{
			if ( ! spTable.TryGetHeader( out TableHeader2 header ) ) {
				throw new ParseException( "Unable to read cell value from empty table `" + spTable.Name.Name + "`" , spTable.Name.Position );
			}

			// FindIndex gives -1 when no header name matches, and the first match when header
			// names repeat.
			int targetColumnIndex = header.ColumnNames.FindIndex( c => StringHelpers.EqualsIgnoreCase( c.Name , columnName ) );
			TableRow spRow = spTable.GetRow( rowNumber );
			// A row with fewer cells than the header has no value for its trailing columns. This
			// error points at the table name, not at the cell.
			if ( targetColumnIndex < 0 || spRow.Cells.Count <= targetColumnIndex ) {
				throw new ParseException( $"Unable to read cell value at row #{rowNumber}, column `{columnName}`" , spTable.Name.Position );
			}

			return spRow.Cells[ targetColumnIndex ];
		}
	}
}
