/*
 * Holds the templates namespace URI as one compile-time string constant.
 */
namespace DesignCodeSupport
{
    internal static class WallTemplateNamespaces
    {
        public const string TemplatesNamespace = "http://vendor.example/Wall/Templates";
    }
}
