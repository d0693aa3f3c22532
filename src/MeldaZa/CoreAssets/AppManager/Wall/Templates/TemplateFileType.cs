using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    /// <summary>
    /// Template file type enum
    /// </summary>
    [DataContract(Name = "FileType", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    [XmlRoot(ElementName = "FileType", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    public enum TemplateFileType
    {
        /// <summary>
        /// Selector
        /// </summary>
        [XmlEnum, EnumMember, Description("Selector")]
        Selector = 0,

        /// <summary>
        /// Tab 1
        /// </summary>
        [XmlEnum, EnumMember, Description("Tab - 1")]
        Tab1 = 1,

        /// <summary>
        /// Tab 2
        /// </summary>
        [XmlEnum, EnumMember, Description("Tab - 2")]
        Tab2 = 2,
    }
}
