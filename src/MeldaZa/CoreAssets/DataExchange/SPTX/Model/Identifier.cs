/*
 * Pairs a name read from the source with the position where it appeared; properties, blocks and
 * tables use it as their name.
 */
namespace MeldaZa.CoreAssets.DataExchange.SPTX.Model
{
    public sealed class Identifier
    {
        private readonly string _name;

        private readonly FilePosition _position;

        public Identifier(string name, FilePosition position)
        {
            _name = name;
            _position = position;
        }

        public string Name
        {
            get { return _name; }
        }

        public FilePosition Position
        {
            get { return _position; }
        }
    }
}
