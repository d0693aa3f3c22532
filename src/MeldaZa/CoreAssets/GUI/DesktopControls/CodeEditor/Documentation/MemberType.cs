/*
 * Classifies documented code-editor members as functions, template variables, constants, local
 * variables or local functions. Each empty XmlEnum attribute leaves a value's XML text equal to
 * its member name.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation
{
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.example/spSPL/CodeEditor/Documentation")]
    public enum MemberType
    {
        [System.Xml.Serialization.XmlEnumAttribute()]
        Function,

        [System.Xml.Serialization.XmlEnumAttribute()]
        TemplateVariable,

        [System.Xml.Serialization.XmlEnumAttribute()]
        Constant,

        [System.Xml.Serialization.XmlEnumAttribute()]
        LocalVariable,

        [System.Xml.Serialization.XmlEnumAttribute()]
        LocalFunction,
    }
}
