using System.Linq;

using Sptx.Documents;
using SptxLoading;
using Validation;

namespace BlockAccessors;

/// <summary>
/// Contains a set of extension methods for looking up child blocks and tables by name.
/// </summary>
/// <remarks>Does not have any side effects, pure functions.</remarks>
internal static class BlockLookup
{
  /// <summary>
  /// The first child with a case-insensitive name match is returned; with confident set, a missing
  /// block gives null instead of a ParseException.
  /// </summary>
  public static Block2 FindBlock(this Block2 node, string name, bool confident = false)
  {
    var block = node.Children.OfType<Block2>().FirstOrDefault(block => StringHelpers.EqualsIgnoreCase(name, block.Name.Name));
    if (block is null && !confident)
    {
      throw new ParseException($"Missing block `{name}` in the block `{node.Name.Name}`", node.Name.Position);
    }

    return block;
  }

  /// <summary>
  /// As with FindBlock, confident turns a missing table into a null result, which the caller then
  /// has to check.
  /// </summary>
  public static Table2 FindTable(this Block2 node, string name, bool confident = false)
  {
    var table = node.Children.OfType<Table2>().FirstOrDefault(table => StringHelpers.EqualsIgnoreCase(name, table.Name.Name));
    if (table is null && !confident)
    {
      throw new ParseException($"Missing table `{name}` in the block `{node.Name.Name}`", node.Name.Position);
    }

    return table;
  }
}
