using Helpers;
using Sptx.Documents;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities.DocumentBuilder;

namespace DocumentBuilding
{
	/// <summary>
	/// Helps to build a new spReport data document
	/// </summary>
	internal sealed class BlockBuilder
	{
		/// <summary>
		/// This block is handed out by GetBlock and filled in place, so later additions show up in
		/// any tree that already holds it.
		/// </summary>
		private readonly Block2 _rootBlock;

		/// <summary>
		/// Built nodes carry FilePosition.Empty, since they do not come from any file.
		/// </summary>
		public BlockBuilder( string blockName )
		{
			_rootBlock = new Block2( new Identifier( blockName , FilePosition.Empty ) );
		}

		public Block2 GetBlock()
		{
			return _rootBlock;
		}

		/// <summary>
		/// Adds a new property to this block.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value">Value is converted to a <see cref="Value"/> object using <see cref="ValueFactory"/> methods</param>
		/// <param name="comment"></param>
		/// <returns></returns>
		public BlockBuilder AddProperty( string name , object value , Comment comment = null )
		{
			Property property = PropertyFactory.CreateProperty( name , value , comment );
			_rootBlock.Children.Add( property );
			return this;
		}

		public BlockBuilder AddComment( string comment )
		{
			var commentNode = new Comment( comment , FilePosition.Empty );
			_rootBlock.Children.Add( commentNode );
			return this;
		}

		/// <summary>
		/// Returns the table's builder, not this one, so further chained calls add rows to the
		/// table.
		/// </summary>
		public TableBuilder AddTable( string tableName , params string[] columnNames )
		{
			var builder = new TableBuilder( tableName , columnNames );
			_rootBlock.Children.Add( builder.GetTable() );
			return builder;
		}

		/// <summary>
		/// Returns the inner block's builder, so chained calls after this fill the inner block.
		/// </summary>
		public BlockBuilder AddBlock( string innerBlockName )
		{
			var innerBlockBuilder = new BlockBuilder( innerBlockName );
			_rootBlock.Children.Add( innerBlockBuilder.GetBlock() );
			return innerBlockBuilder;
		}
	}

	/// <summary>
	/// Builds a single property node from a name and a plain value.
	/// </summary>
	internal static class PropertyFactory
	{
		/// <summary>
		/// Creates a new property, with the comment attached if one is given
		/// </summary>
		public static Property CreateProperty( string name , object value , Comment comment = null )
		{
			var identifier = new Identifier( name , FilePosition.Empty );
			Value valueContainer = ValueFactory.ToValue( value );
			var prop = new Property( identifier , valueContainer );

			// The comment is stored as a child of the property, not of the block.
			if ( comment != null ) {
				prop.Children.Add( comment );
			}

			return prop;
		}
	}
}
