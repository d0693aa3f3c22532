namespace MeldaZa.CoreAssets.DataExchange.CSV
{
	using System;

	/// <summary>
	/// Represent an identifier for a <see cref="CSVCell"/>. 
	/// This attribute should be applied to properties of a class that 
	/// are mapped to the value of a <see cref="CSVCell"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class CSVColumnNameAttribute : Attribute
	{
		/// <summary>
		/// Set only from the constructor, so the name cannot change after the attribute is applied.
		/// </summary>
		private string name;

		/// <summary>
		/// Instantiate a new instance with the specified <paramref name="name"/>.
		/// </summary>
		/// <param name="name">The column name.</param>
		public CSVColumnNameAttribute(string name)
		{
			this.Name = name;
		}

		/// <summary>
		/// Gets the name of the column.
		/// </summary>
		/// <value>
		/// The column name.
		/// </value>
		public string Name
		{
			get
			{
				return this.name;
			}
			private set
			{
				this.name = value;
			}
		}
	}
}
