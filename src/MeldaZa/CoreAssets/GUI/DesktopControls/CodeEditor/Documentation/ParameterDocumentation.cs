/*
 * Documents one parameter: its name and type as XML attributes and its description as a child
 * element.
 */
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation
{
  [XmlRoot(Namespace = "http://codedocs.example/spSPL/CodeEditor/Documentation")]
  public sealed class ParameterDocumentation
  {
    public ParameterDocumentation(string name, ParameterType type, string description)
    {
      Name = name;
      ParameterType = type;
      // Writes into the default DescriptionItem made by the property initializer, which has
      // already run when this body starts.
      Description.Value = description;
    }

    public ParameterDocumentation()
    {
    }

    [XmlAttribute]
    public string Name { get; set; }

    [XmlAttribute]
    public ParameterType ParameterType { get; set; }

    [XmlElement]
    public DescriptionItem Description { get; set; } = new DescriptionItem();
  }
}
