namespace jo
{
    /// <summary>
    /// The contract the program registers NodeToolsViewModel under.
    /// </summary>
    internal interface NodesToolbar
    {
    }
}
