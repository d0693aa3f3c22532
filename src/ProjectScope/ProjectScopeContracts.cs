namespace ProjectScope
{
    /// <summary>
    /// The contract the program registers ProjectEditorScope under.
    /// </summary>
    internal interface IProjectEditorScope
    {
    }

    /// <summary>
    /// The contract the program registers ProjectDisplayOptionsViewModel under.
    /// </summary>
    internal interface IDisplayOptions
    {
    }
}
