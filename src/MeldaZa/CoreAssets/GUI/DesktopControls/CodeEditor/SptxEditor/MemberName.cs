namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
  /// <summary>
  /// Wraps a single name value.
  /// </summary>
  public sealed class MemberName
  {
    public MemberName(string keyName)
    {
      Name = keyName;
    }

    public string Name { get; }
  }
}
