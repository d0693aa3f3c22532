using EditorContracts;

namespace StiffenerTools
{
    /// <summary>
    /// The contract the program registers StiffenerToolViewModel under.
    /// </summary>
    internal interface IScopeToolSet
    {
    }

    /// <summary>
    /// The contract the program registers SolidStiffenerTool under.
    /// </summary>
    internal interface IStiffenerTool : IEditorTool
    {
    }

    /// <summary>
    /// The contract the program registers StiffenerDefinitionEditor under.
    /// </summary>
    internal interface IStiffenerDefinitionEditor : IEditorTool
    {
    }
}
