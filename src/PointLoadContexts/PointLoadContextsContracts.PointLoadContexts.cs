namespace PointLoadContexts
{
    /// <summary>
    /// The contract the program registers PointLoadContext under.
    /// </summary>
    internal interface IPointLoadContextBase
    {
    }
}
