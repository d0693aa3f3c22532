using System.Windows;

namespace MeldaZa.CoreAssets.GUI.DesktopControls
{
    /// <summary>
    /// A topic of the manual: the named destination the help opens at.
    /// </summary>
    public sealed class HelpID
    {
        public HelpID(string identifier, string component)
        {
            Identifier = identifier;
            Component = component;
        }

        public string Identifier { get; }

        public string Component { get; }

        public override string ToString() => Identifier;
    }

    /// <summary>
    /// The help topic of an element and of the part of the window it belongs to.
    /// </summary>
    public sealed class ElementHelpInfo
    {
        public HelpID HelpID { get; set; }

        public HelpID ParentHelpID { get; set; }
    }

    /// <summary>
    /// Attaches help topics to elements.
    /// </summary>
    public static class DocumentationHelper
    {
        public static readonly DependencyProperty HelpInfoProperty = DependencyProperty.RegisterAttached(
            "HelpInfo", typeof(ElementHelpInfo), typeof(DocumentationHelper), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static ElementHelpInfo GetHelpInfo(DependencyObject element) => (ElementHelpInfo)element.GetValue(HelpInfoProperty);
    }
}
