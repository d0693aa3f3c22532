namespace CsvRecords
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using CoreUtilities;

	using MeldaZa.CoreAssets.DataExchange.CSV;
	using MeldaZa.CoreAssets.Infrastructure.Exceptions;

	/// <summary>
	/// Represent an object that contains CSV data arranged by rows. A single instance represents a single 
	/// row in a CSV file.
	/// </summary>
	/// <remarks>
	/// This class has no built-in logic.
	/// </remarks>
	public sealed class CsvRow
	{
		private readonly List<CSVCell> cells;

		public CsvRow()
		{
			this.cells = new List<CSVCell>();
		}

		/// <summary>
		/// Instantiate a new instance containing <see cref="CSVCell"/>s of <paramref name="csvCells"/>.
		/// </summary>
		/// <param name="csvCells">Collection of <see cref="CSVCell"/> that represents the CSV structure of a row.</param>
		public CsvRow(IEnumerable<CSVCell> csvCells)
			: this()
		{
			if (csvCells != null)
			{
				// The cells are copied into the row's own list, so later changes to the source
				// collection do not affect the row; the cell objects themselves are shared.
				this.cells.AddRange(csvCells.ToArray());
			}
		}

		/// <summary>
		/// Gets a collection of <see cref="CSVCell"/> objects containing the raw data for a single
		/// row in the <see cref="CsvRow"/> collection.
		/// </summary>
		/// <value>
		/// Collection of <see cref="CSVCell"/> objects.
		/// </value>
		public IList<CSVCell> Cells
		{
			// Returns the live inner list, so callers can add or remove cells without any width
			// check.
			get
			{
				return this.cells;
			}
		}

		/// <summary>
		/// Adds a new <see cref="CSVCell"/> with the specified <paramref name="value"/> to the collection <see cref="Cells"/>.
		/// </summary>
		/// <param name="value">The <see cref="CSVCell.Value"/> of the new <see cref="CSVCell"/> instance.</param>
		/// <returns>
		/// The <see cref="CsvRow"/> instance containing the newly added <see cref="CSVCell"/> instance.
		/// </returns>
		public CsvRow AddCell(string value)
		{
			this.Cells.Add(new CSVCell(value));
			// Returns this row so calls can be chained.
			return this;
		}

		/// <summary>
		/// Adds a new <see cref="CSVCell"/> for each of the <paramref name="values"/> to the collection <see cref="Cells"/>.
		/// </summary>
		/// <param name="values">An enumeration with values to be added.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown when <paramref name="values"/> is <see langword="null"/>.
		/// </exception>
		public void AddCells(IEnumerable<string> values)
		{
			Guard.RequireNotNull(values, "values", Component.DataExchange, "{F0DC335C-38A7-49A7-BA50-75BA28BF4158}");
			foreach (var value in values)
			{
				this.AddCell(value);
			}
		}
	}
}
