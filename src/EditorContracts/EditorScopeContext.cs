namespace EditorContracts
{
    /// <summary>
    /// The context shared by the editor scopes.
    /// </summary>
    internal interface IEditorScopeContext
    {
    }

    /// <summary>
    /// Holds nothing of its own: the scopes reach the shared services through the service container.
    /// </summary>
    internal sealed class EditorScopeContext : IEditorScopeContext
    {
    }
}
