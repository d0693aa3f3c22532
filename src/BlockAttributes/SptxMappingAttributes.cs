/*
 * Declares attributes that can only be placed on properties. Each carries at most one string,
 * fixed at construction and exposed read-only. Their AttributeUsage leaves AllowMultiple at its
 * default of false, so a property can hold at most one of each kind.
 */
using System;

namespace BlockAttributes
{
	[AttributeUsage( AttributeTargets.Property )]
	internal sealed class ParentBlockAttribute : Attribute
	{
		private readonly string _blockName;

		/// <summary>
		/// No null check is made, so BlockName can be null; the same holds for every constructor in
		/// this file.
		/// </summary>
		public ParentBlockAttribute( string blockName )
		{
			_blockName = blockName;
		}

		public string BlockName => _blockName;
	}

	[AttributeUsage( AttributeTargets.Property )]
	internal sealed class ChildBlockAttribute : Attribute
	{
		private readonly string _blockName;

		public ChildBlockAttribute( string blockName )
		{
			_blockName = blockName;
		}

		public string BlockName => _blockName;
	}

	[AttributeUsage( AttributeTargets.Property )]
	internal sealed class SiblingBlockAttribute : Attribute
	{
		private readonly string _blockName;

		public SiblingBlockAttribute( string blockName )
		{
			_blockName = blockName;
		}

		public string BlockName => _blockName;
	}

	/// <summary>
	/// MarkerAttribute carries no data, so only its presence on a property can be observed.
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	internal sealed class MarkerAttribute : Attribute
	{
		public MarkerAttribute( )
		{
		}
	}

	/// <summary>
	/// Holds a property name rather than a block name.
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	internal sealed class PropertyRefAttribute : Attribute
	{
		private readonly string _propertyName;

		public PropertyRefAttribute( string propertyName )
		{
			_propertyName = propertyName;
		}

		public string PropertyName => _propertyName;
	}

	/// <summary>
	/// TableRefAttribute and TableTargetAttribute carry the same data, a table name; only the
	/// attribute type tells them apart.
	/// </summary>
	[AttributeUsage( AttributeTargets.Property )]
	internal sealed class TableRefAttribute : Attribute
	{
		private readonly string _tableName;

		public TableRefAttribute( string tableName )
		{
			_tableName = tableName;
		}

		public string TableName => _tableName;
	}

	[AttributeUsage( AttributeTargets.Property )]
	internal sealed class TableTargetAttribute : Attribute
	{
		private readonly string _tableName;

		public TableTargetAttribute( string tableName )
		{
			_tableName = tableName;
		}

		public string TableName => _tableName;
	}
}
