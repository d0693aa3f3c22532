namespace ModelDisplayToolbars
{
    /// <summary>
    /// The contract the program registers ToolbarPointingHandler under.
    /// </summary>
    internal interface IModelDisplayToolbar : EditorContracts.IActivatableTool
    {
    }
}
