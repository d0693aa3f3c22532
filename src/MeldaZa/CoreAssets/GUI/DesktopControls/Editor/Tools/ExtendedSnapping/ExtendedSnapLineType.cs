namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.ExtendedSnapping
{
  /// <summary>
  /// Source of an extended snap line. The values are the indices into SnapItemTypesContainer.
  /// </summary>
  public enum ExtendedSnapLineType
  {
    CreatedFromNodes = 0,
    CreatedFromLinearObjects = 1,
    CreatedFromShapes = 2,
    CreatedFromPointsTemporaryPoints = 3,
  }
}
