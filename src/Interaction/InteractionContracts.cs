namespace EditorContracts
{
    /// <summary>
    /// The contract the program registers PointingInteraction under: the project scope's toolbar.
    /// </summary>
    internal interface IToolbarManager : IActivatableTool
    {
    }
}
