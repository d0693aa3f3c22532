
/*
 * Holds a nullable definition kind and an item of any type; the parameterless constructor leaves
 * both null.
 */
namespace EditorSupport
{
    internal sealed class DefinitionItem
    {
        public DefinitionItem(DefinitionKind definitionType, object item = null)
        {
            DefinitionType = definitionType;
            Item = item;
        }

        public DefinitionItem()
        {
        }

        public DefinitionKind? DefinitionType { get; set; }

        public object Item { get; set; }
    }
}
