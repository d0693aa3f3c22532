/*
 * Root of the documentation XML: a Version attribute and a Members element with one Member child
 * per documented member.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation
{
  [XmlRoot(Namespace = "http://codedocs.example/spSPL/CodeEditor/Documentation")]
  public sealed class Documentation
  {
    [XmlAttribute("Version")]
    public string Version { get; set; }

    [XmlArray("Members")]
    [XmlArrayItem("Member")]
    public List<MemberDocumentation> Members { get; set; } = new List<MemberDocumentation>();
  }
}
