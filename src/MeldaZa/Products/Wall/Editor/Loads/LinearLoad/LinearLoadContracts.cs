namespace LinearLoadEditing
{
    /// <summary>
    /// The contract the program registers LinearLoadEditorContext under.
    /// </summary>
    internal interface ILinearLoadValidatable
    {
    }

    /// <summary>
    /// The contract the program registers LinearLoadContext under.
    /// </summary>
    internal interface ILinearLoadEditor
    {
    }
}
