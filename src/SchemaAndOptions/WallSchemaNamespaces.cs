/*
 * Holds the wall schema namespace URI as one compile-time string constant.
 */
namespace SchemaAndOptions
{
    internal static class WallSchemaNamespaces
    {
        public const string SchemaNamespace = "http://vendor.example/schemas/xml/Wall_10_0_0/";
    }
}
