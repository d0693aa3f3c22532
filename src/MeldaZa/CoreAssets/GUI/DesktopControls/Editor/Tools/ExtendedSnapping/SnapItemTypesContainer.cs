using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  /// <summary>
  /// A fixed-size set of enabled snap item types, addressed by index.
  /// </summary>
  public sealed class SnapItemTypesContainer
  {
    private readonly bool[] enabled;

    public SnapItemTypesContainer(int count)
    {
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(count));
      }

      enabled = new bool[count];
    }

    public void Enable(int type)
    {
      enabled[type] = true;
    }

    public bool IsEnabled(int type)
    {
      return type >= 0 && type < enabled.Length && enabled[type];
    }

    public bool IsEnabled(ExtendedSnapLineType type)
    {
      return IsEnabled((int)type);
    }

    public bool AnyEnabled()
    {
      return Array.IndexOf(enabled, true) >= 0;
    }

    /// <summary>
    /// True when both sets enable exactly the same types; a type beyond one container's size counts
    /// as disabled there.
    /// </summary>
    public bool TypesEqual(SnapItemTypesContainer other)
    {
      if (other == null)
      {
        return false;
      }

      int count = Math.Max(enabled.Length, other.enabled.Length);
      for (int i = 0; i < count; i++)
      {
        if (IsEnabled(i) != other.IsEnabled(i))
        {
          return false;
        }
      }

      return true;
    }
  }
}
