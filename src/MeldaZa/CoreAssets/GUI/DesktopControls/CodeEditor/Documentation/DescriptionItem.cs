using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation
{
  /// <summary>
  /// Description text of a documented member or parameter.
  /// </summary>
  public sealed class DescriptionItem
  {
    [XmlText]
    public string Value { get; set; }

    public static explicit operator DescriptionItem(string value)
    {
      return new DescriptionItem { Value = value };
    }
  }
}
