using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MeldaZa.CoreAssets.Infrastructure.Extensions
{
  /// <summary>
  /// Defines hierarchy of items of a given type.
  /// </summary>
  /// <typeparam name="T">Item type.</typeparam>
  public sealed class HierarchyNode<T> where T : class
  {
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
    public IEnumerable<HierarchyNode<T>> ChildNodes { get; set; }

    public int Depth { get; set; }

    public T Entity { get; set; }

    /// <summary>
    /// Parent holds the parent entity itself, not its node. ChildNodes is null until it is
    /// assigned.
    /// </summary>
    public T Parent { get; set; }

  } // HierarchyNode<T>
} // MeldaZa.CoreAssets.Infrastructure.Extensions
