namespace ModelDisplayScopes
{
    /// <summary>
    /// The contract the program registers ModelDisplayPanelViewModel under.
    /// </summary>
    internal interface IModelDisplayPanelViewModel
    {
    }

    /// <summary>
    /// The contract the program registers ModelDisplayScope under.
    /// </summary>
    internal interface IModelDisplayScope
    {
    }
}
