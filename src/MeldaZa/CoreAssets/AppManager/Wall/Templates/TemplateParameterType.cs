using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    /// <summary>
    /// Template Parameter Type
    /// </summary>
    [DataContract(Name = "ParameterType", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    [XmlRoot(ElementName = "ParameterType", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    public enum TemplateParameterType
    {
        /// <summary>
        /// Integer (default type)
        /// </summary>
        [XmlEnum, EnumMember]
        Integer,

        /// <summary>
        /// Double
        /// </summary>
        [XmlEnum, EnumMember]
        Double,

        /// <summary>
        /// Boolean
        /// </summary>
        [XmlEnum, EnumMember]
        Boolean,

        /// <summary>
        /// List of Integer values
        /// </summary>
        [XmlEnum, EnumMember]
        IntegerList,

        /// <summary>
        /// List of Double values
        /// </summary>
        [XmlEnum, EnumMember]
        DoubleList,

        /// <summary>
        /// List of (value,text) pairs.
        /// </summary>
        [XmlEnum, EnumMember]
        List,

        /// <summary>
        /// Load Type List
        /// </summary>
        [XmlEnum, EnumMember]
        LoadTypeList,
    }
}
