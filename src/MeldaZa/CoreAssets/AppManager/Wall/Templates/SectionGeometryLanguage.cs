using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    /// <summary>
    /// Section geometry scripting language
    /// </summary>
    [DataContract(Name = "Lang", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    [XmlRoot(ElementName = "Lang", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    public enum SectionGeometryLanguage
    {
        /// <summary>
        /// JavaScript
        /// </summary>
        [XmlEnum, EnumMember]
        JavaScript = 0,
    }
}
