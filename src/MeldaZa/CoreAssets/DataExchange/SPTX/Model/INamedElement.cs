namespace MeldaZa.CoreAssets.DataExchange.SPTX.Model
{
    /// <summary>
    /// A node with a name: a property, a table or a block.
    /// </summary>
    public interface INamedElement
    {
        Identifier Name { get; }
    }
}
