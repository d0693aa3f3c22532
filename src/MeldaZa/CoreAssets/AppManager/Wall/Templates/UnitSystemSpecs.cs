using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    /// <summary>
    /// Unit system supported specs
    /// </summary>
    [DataContract(Name = "Unit", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    [XmlRoot(ElementName = "Unit", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    public enum UnitSystemSpecs
    {
        /// <summary>
        /// Metric base unit system such as meter and MegaPascal
        /// </summary>
        [XmlEnum, EnumMember]
        Metric = 1,

        /// <summary>
        /// US base unit system such as Inches and Pounds per square inch
        /// </summary>
        [XmlEnum, EnumMember]
        USCustomary = 2,

        /// <summary>
        /// All unit systems
        /// </summary>
        [XmlEnum, EnumMember]
        All = Metric | USCustomary
    }
}
