namespace Unions
{
    /// <summary>
    /// A value that holds one of several types; GetValue returns the one it holds.
    /// </summary>
    internal interface IUnion
    {
        object GetValue();
    }
}
