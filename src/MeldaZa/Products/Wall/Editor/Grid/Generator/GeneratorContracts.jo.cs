namespace jo
{
    /// <summary>
    /// The contract the program registers GridGeneratorView under.
    /// </summary>
    internal interface IGridGeneratorView
    {
    }

    /// <summary>
    /// The contract the program registers GridGeneratorViewModel under.
    /// </summary>
    internal interface IGridGeneratorViewModel
    {
    }
}
