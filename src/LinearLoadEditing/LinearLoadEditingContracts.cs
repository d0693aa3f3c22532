namespace EditorSupport
{
    /// <summary>
    /// The contract the program registers LinearLoadsViewModel under.
    /// </summary>
    internal interface ILinearLoadPanel
    {
    }
}
