using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    /// <summary>
    /// Design Code support specs
    /// </summary>
    [Flags]
    [DataContract(Name = "Code", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    [XmlRoot(ElementName = "Code", Namespace = "http://wallmodel.example/spSPL/Wall/Templates")]
    public enum DesignCodeSpecs
    {
        /// <summary>
        /// Specific support to ACI 318-02 code 
        /// </summary>
        [XmlEnum, EnumMember]
        ACI02 = 0x001,

        /// <summary>
        /// Specific support to CSA94 code 
        /// </summary>
        [XmlEnum, EnumMember]
        CSA94 = 0x002,

        /// <summary>
        /// Specific support to ACI 318-05 code 
        /// </summary>
        [XmlEnum, EnumMember]
        ACI05 = 0x004,

        /// <summary>
        /// Specific support to CSA04 code 
        /// </summary>
        [XmlEnum, EnumMember]
        CSA04 = 0x008,

        /// <summary>
        /// Specific support to ACI 318-08 code 
        /// </summary>
        [XmlEnum, EnumMember]
        ACI08 = 0x010,

        /// <summary>
        /// Specific support to ACI 318-11 code
        /// </summary>
        [XmlEnum, EnumMember]
        ACI11 = 0x020,

        /// <summary>
        /// Specific support ACI 318-14 code 
        /// </summary>
        [XmlEnum, EnumMember]
        ACI14 = 0x040,

        /// <summary>
        /// Specific support CSA 14 code 
        /// </summary>
        [XmlEnum, EnumMember]
        CSA14 = 0x080,

        /// <summary>
        /// Specific support All CSA code 
        /// </summary>
        [XmlEnum, EnumMember]
        AllCsa = CSA94 | CSA04 | CSA14,

        /// <summary>
        /// Specific support All ACI code 
        /// </summary>
        [XmlEnum, EnumMember]
        AllAci = ACI02 + ACI05 + ACI08 + ACI11 + ACI14,

        /// <summary>
        /// Specific support All code 
        /// </summary>
        [XmlEnum, EnumMember]
        All = AllCsa + AllAci,
    }
}
