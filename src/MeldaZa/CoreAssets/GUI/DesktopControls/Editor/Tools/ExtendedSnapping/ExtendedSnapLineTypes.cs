namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  public static class ExtendedSnapLineTypes
  {
    /// <summary>
    /// Number of ExtendedSnapLineType values, i.e. the size of a container holding all of them.
    /// </summary>
    public const int AllInMask = 4;
  }
}
