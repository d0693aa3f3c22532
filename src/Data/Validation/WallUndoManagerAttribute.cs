/*
 * Links wall classes to their undo manager, naming UndoManagerProvider2 as provider and its
 * "Provide" member as factory.
 */
using App.Bootstrap;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;
using MeldaZa.Products.Wall.Model;

#nullable enable
namespace Data.Validation
{
  internal sealed class WallUndoManagerAttribute : UndoManagerAttribute
  {
    public WallUndoManagerAttribute()
      : base(typeof (UndoManagerProvider2), "Provide")
    {
    }
  }
}
