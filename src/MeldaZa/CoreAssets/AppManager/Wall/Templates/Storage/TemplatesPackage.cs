/*
 * Describes the package file read by LocalizationService.DeserializePackage: a root with an order,
 * its groups, and in each group references to template files. The lists use XmlElement, so each
 * Group and Template is a repeated child element with no wrapper, and an absent list deserializes
 * as empty rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage
{
    /// <summary>
    /// A template package file (.waltp): groups of templates, each template in its own file
    /// relative to the package.
    /// </summary>
    [XmlRoot("TemplatesPackage", Namespace = TemplatesPackage.XmlNamespace)]
    public sealed class TemplatesPackage
    {
        /// <summary>
        /// The WallTemplate root uses this namespace too; XmlSerializer rejects a file whose root
        /// element is in another namespace.
        /// </summary>
        public const string XmlNamespace = "http://wallmodel.example/spSPL/Wall/Templates";

        [XmlAttribute]
        public int Order { get; set; }

        [XmlElement("Group")]
        public List<TemplatesGroup> Groups { get; set; } = new List<TemplatesGroup>();
    }

    public sealed class TemplatesGroup
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int Order { get; set; }

        /// <summary>
        /// XmlSerializer keeps the initializer when the attribute is absent, so a group is visible
        /// unless it sets IsVisible to false.
        /// </summary>
        [XmlAttribute]
        public bool IsVisible { get; set; } = true;

        [XmlAttribute]
        public int DiplayColumnsCount { get; set; }

        [XmlElement("Template")]
        public List<TemplateReference> Templates { get; set; } = new List<TemplateReference>();
    }

    public sealed class TemplateReference
    {
        [XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public int Order { get; set; }
    }
}
