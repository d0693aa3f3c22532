namespace MeldaZa.CoreAssets.Geometry.Data
{
    /// <summary>
    /// A range from Start to End that can make a new range of its own kind.
    /// </summary>
    public interface IRange<T>
    {
        T Start { get; }

        T End { get; }

        IRange<T> Create(T start, T end);
    }
}
