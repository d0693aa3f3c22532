using System;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Attributes
{
	/// <summary>
	/// Specifies the column name to use for this class property
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	public sealed class SptxColumnAttribute : Attribute
	{
		/// <summary>
		/// Maps a class property to a table column by this name.
		/// </summary>
		private readonly string _columnName;

		/// <summary>
		/// Creates new spTableColumn attribute
		/// </summary>
		/// <param name="columnName">Name of the spreport table column</param>
		public SptxColumnAttribute( string columnName )
		{
			_columnName = columnName;
		}

		public string ColumnName => _columnName;
	}
}
