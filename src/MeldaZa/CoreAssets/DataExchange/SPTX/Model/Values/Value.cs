/*
 * Abstract base for typed values; each subclass reports a type name for display and returns its
 * raw value as an object.
 */
namespace MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values
{
    public abstract class Value
    {
        private readonly FilePosition _position;

        public abstract string DataTypeName { get; }

        /// <summary>
        /// May return null, as EmptyValue2 does.
        /// </summary>
        public abstract object? GetUnderlyingValue();

        protected Value(FilePosition position)
        {
            _position = position;
        }

        public FilePosition Position { get { return _position; } }

    }
}
