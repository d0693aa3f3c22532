/*
 * Marks a class with the provider type and factory-member name that supply its undo manager; both
 * are required and read-only.
 */
using System;

#nullable enable
namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model
{
  /// <summary>
  /// Subclasses do not inherit it, and each class may carry only one.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
  public class UndoManagerAttribute : Attribute
  {
    public UndoManagerAttribute(Type provider, string factory)
    {
      Provider = provider ?? throw new ArgumentNullException(nameof (provider));
      Factory = factory ?? throw new ArgumentNullException(nameof (factory));
    }

    public Type Provider { get; }

    public string Factory { get; }
  }
}
