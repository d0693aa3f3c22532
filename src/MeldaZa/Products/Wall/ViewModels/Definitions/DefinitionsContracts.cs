
namespace EditorSupport
{
    /// <summary>
    /// The contract the program registers DefinitionsWindowViewModel under.
    /// </summary>
    internal interface DefinitionsViewModel
    {
        void ShowPanel(DefinitionKind? panelType, object inputParameter);
    }
}
