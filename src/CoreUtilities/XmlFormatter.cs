/*
 * Parses XML text and returns it as a single unindented string; XDocument.Parse throws
 * XmlException on malformed input.
 */
using System.Xml.Linq;
using System.Xml.Schema;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace CoreUtilities
{
    static class XmlFormatter
    {
        public static string FormatXml(string xmlContent)
        {
            Guard.RequireNotNull(xmlContent, "xmlContent", Component.Infrastructure, "{B03FF27E-F387-49B7-B77E-9831280B5B00}");

            var doc = XDocument.Parse(xmlContent);
            return doc.ToString(SaveOptions.DisableFormatting);
        }
    }
}
