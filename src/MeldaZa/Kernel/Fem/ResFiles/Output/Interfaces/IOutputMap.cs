/*
 * Declares a map that recognizes an XML node and yields output content by name.
 */
using System.Xml;

namespace MeldaZa.Kernel.Fem.ResFiles.Output.Interfaces
{
    public interface IOutputMap
    {
        bool MatchesNode(XmlNode node);

        IOutputContent GetContent(string outputName);
    }
}
