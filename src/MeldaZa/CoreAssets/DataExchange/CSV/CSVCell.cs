namespace MeldaZa.CoreAssets.DataExchange.CSV
{
	/// <summary>
	/// Represent a single cell for a row in a CSV file.
	/// </summary>
	/// <remarks>
	/// This class has no built-in logic.
	/// </remarks>
	public sealed class CSVCell 
	{
		/// <summary>
		/// Null until set; the parameterless constructor leaves it null.
		/// </summary>
		private string value;

		/// <summary>
		/// Instantiate a new instance with an empty <see cref="Value"/>.
 		/// </summary>
		public CSVCell()
		{
		}

		/// <summary>
		/// Instantiate a new instance with the specified <paramref name="value"/>.
		/// </summary>
		/// <param name="value">The cell value.</param>
		public CSVCell(string value)
		{
			// Stores the value as given; a null value is kept as null.
			this.Value = value;
		}

		/// <summary>
		/// Gets or sets the value for the cell.
		/// </summary>
		/// <value>
		/// The value for the cell.
		/// </value>
		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}
	}
}
