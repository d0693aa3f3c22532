/*
 * A parse error message with an optional source Position.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Common
{
    public sealed class Error
    {
        public string Message { get; set; }
        public Position Position { get; set; }
    }
}
