/*
 * Names the value types a documented code-editor parameter can take, from void and scalars to
 * arrays, points, bar sizes, booleans and colors. Every XmlEnum attribute is empty, so
 * XmlSerializer writes each value under its member name, and the root element is named Type rather
 * than ParameterType.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation
{
    using System.Xml.Serialization;

    /// <summary>
    /// Represents an type for parameter of a method
    /// enum as string reperesentation
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/spSPL/CodeEditor/Documentation", ElementName="Type")]
    public enum ParameterType
    {
        /// <summary>
        /// Unspecified is the zero value, so a parameter type never set reads as Unspecified.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute()]
        Unspecified,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Void,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Enum,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Integer,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Float,

        [System.Xml.Serialization.XmlEnumAttribute()]
        String,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Array,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Point,

        [System.Xml.Serialization.XmlEnumAttribute()]
        BarSize,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Bool,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Color,
    }
}
