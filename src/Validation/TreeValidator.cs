/*
 * Walks every block of a parsed document breadth-first from the root and rejects a block whose
 * named children repeat a name in a forbidden combination, throwing ParseException at the first
 * clash. Names are compared case-insensitively. A property clashes with any earlier named child,
 * while a table or block clashes only with an earlier property. So two tables, two blocks, or a
 * table and a block may share a name.
 */
using System.Collections.Generic;
using System.Linq;
using Sptx.Documents;
using SptxLoading;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;

namespace Validation
{
	/// <summary>
	/// Checks the parsed data for keys defined more than once in a block.
	/// </summary>
	internal static class TreeValidator
	{
		public static void Validate( SptxDocument document )
		{
			var blockToVisit = new Queue<Block2>();
			blockToVisit.Enqueue( document.Root );
			while ( blockToVisit.Any() ) {
				Block2 currentBlock = blockToVisit.Dequeue();
				CheckBlockChildrenNames( currentBlock );
				foreach ( Block2 innerBlock in currentBlock.InnerBlocks ) {
					blockToVisit.Enqueue( innerBlock );
				}
			}
		}

		private static void CheckBlockChildrenNames( Block2 block )
		{
			var uniqueSet = new List<(string name, NodeKind type)>();
			// Only children implementing INamedElement take part; all other children are skipped.
			var blockChildren = block.Children.OfType<INamedElement>().ToList();
			foreach ( INamedElement blockChild in blockChildren ) {
				string name = blockChild.Name.Name;
				// A named child that is not a Property, Table2 or Block2 makes GetNodeKind throw
				// ArgumentException.
				NodeKind type = GetNodeKind( (Node) blockChild );
				var typesToCheck = AllowedPropertyTypes[ type ];

				// Example: property X followed by table x fails, because the table checks earlier
				// properties. Table X followed by property x also fails, because a property checks
				// every earlier kind.
				bool isValueAlreadyDefined = uniqueSet.Where( v => typesToCheck.Contains( v.type ) )
					.Any( v => StringHelpers.EqualsIgnoreCase( v.name , name ) );

				if ( !isValueAlreadyDefined ) {
					uniqueSet.Add( (name, type) );
					continue;
				}

				// The message cites the first child with the same name, found by a fresh
				// case-insensitive search over all named children.
				INamedElement existingKey = blockChildren.First( p => StringHelpers.EqualsIgnoreCase( p.Name.Name , name ) );
				FilePosition childPosition = blockChild.Name.Position;
				FilePosition existingPosition = existingKey.Name.Position;
				string blockChildPosition = $"(line {childPosition.Line}, column {childPosition.Column})";
				string existingKeyPosition = $"(line {existingPosition.Line}, column {existingPosition.Column})";
				string message = $"Validation error {blockChildPosition}: the key `{blockChild.Name.Name}` is already defined at {existingKeyPosition}";
				throw new ParseException( message , childPosition );
			}
		}

		private static NodeKind GetNodeKind( Node item )
		{
			switch ( item ) {
				case Property _: return NodeKind.Property;
				case Table2 _: return NodeKind.Table;
				case Block2 _: return NodeKind.Block;
				default: throw new System.ArgumentException( nameof( item ) );
			}
		}

		/// <summary>
		/// For each kind of block child, the kinds of earlier children in the same <see cref="Block2"/>
		/// whose names it must not repeat.
		/// </summary>
		private static readonly Dictionary<NodeKind , HashSet<NodeKind>> AllowedPropertyTypes = new Dictionary<NodeKind , HashSet<NodeKind>>
		{
			[NodeKind.Property] = new HashSet<NodeKind> { NodeKind.Property , NodeKind.Table , NodeKind.Block } ,
			[NodeKind.Table] = new HashSet<NodeKind> { NodeKind.Property } ,
			[NodeKind.Block] = new HashSet<NodeKind> { NodeKind.Property }
		};

		private enum NodeKind
		{
			Property,
			Table,
			Block
		}
	}
}
