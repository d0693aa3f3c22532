/*
 * Carries either a successful value or an Error, with IsSuccess telling which. Values are set only
 * through the static factories, since the setters are private.
 */
namespace Parsing
{
    public sealed class ParseResult<T>
    {
        public bool IsSuccess { get; private set; }
        public T Value { get; private set; }
        public MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Error Error { get; private set; }

        public static ParseResult<T> Success(T value) => new ParseResult<T>()
        {
            IsSuccess = true,
            Value = value
        };

        public static ParseResult<T> Failure(MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Error error) => new ParseResult<T>()
        {
            IsSuccess = false,
            Error = error
        };

        /// <summary>
        /// Wraps the message and location in a new Error and Position, then defers to the Error
        /// overload.
        /// </summary>
        public static ParseResult<T> Failure(string message, int line, int column)
            => Failure(new MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Error()
            {
                Message = message,
                Position = new MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Position()
                {
                    Line = line,
                    Column = column
                }
            });

        /// <summary>
        /// Leaves the Error's Position null, for failures with no known location.
        /// </summary>
        public static ParseResult<T> Failure(string message) => Failure(new MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Error() { Message = message });
    }
}
