using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using Sptx.Documents;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer
{
    /// <summary>
    /// Keeps a block as read, so it is written back unchanged: the deserializer hands it the
    /// parent block, the serializer writes it out again.
    /// </summary>
    public class BlockContainer
    {
        private Block2 block;

        public void Initialize(Block2 block)
        {
            this.block = block;
        }

        /// <summary>
        /// False while no block was handed over.
        /// </summary>
        public bool TryGetSerializedNode(out Node node)
        {
            node = block;
            return node != null;
        }
    }
}
