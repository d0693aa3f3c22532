namespace PointLoadContexts
{
    /// <summary>
    /// The contract the program registers PointLoadEditorContext under.
    /// </summary>
    internal interface ILoadValidator
    {
    }
}
