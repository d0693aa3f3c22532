/*
 * Describes one documented member: its kind, its name, a description, an optional result type and
 * result description, and an ordered parameter list. Each part maps to an XML attribute or
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation
{
  [XmlRoot(Namespace = "http://codedocs.example/spSPL/CodeEditor/Documentation")]
  public sealed class MemberDocumentation
  {
    public MemberDocumentation(MemberType memberType, string name, string description, params ParameterDocumentation[] parameters)
    {
      MemberType = memberType;
      Name = name;
      // The cast needs a string-to-DescriptionItem conversion operator, and it replaces the empty
      // default instance.
      Description = (DescriptionItem)description;
      // A params array is only null when the caller passes null explicitly, and that case is
      // tolerated.
      if (parameters != null)
      {
        Parameters.AddRange(parameters);
      }
    }

    public MemberDocumentation(MemberType memberType, string name, string description, ParameterType resultType, params ParameterDocumentation[] parameters)
    {
      MemberType = memberType;
      Name = name;
      Description = (DescriptionItem)description;
      ResultType = resultType;
      if (parameters != null)
      {
        Parameters.AddRange(parameters);
      }
    }

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create instances while reading.
    /// </summary>
    public MemberDocumentation()
    {
    }

    [XmlAttribute]
    public MemberType MemberType { get; set; }

    [XmlAttribute]
    public string Name { get; set; }

    [XmlElement]
    public DescriptionItem Description { get; set; } = new DescriptionItem();

    [XmlElement]
    public DescriptionItem ResultDescription { get; set; }

    [XmlAttribute]
    public ParameterType ResultType { get; set; }

    /// <summary>
    /// The property is get-only, so XmlSerializer fills it by adding to the existing list.
    /// </summary>
    [XmlArrayItem("Parameter")]
    [XmlArray]
    public List<ParameterDocumentation> Parameters { get; } = new List<ParameterDocumentation>();
  }
}
