using Failures;

namespace MeldaZa.CoreAssets.Infrastructure.Exceptions
{
    /// <summary>
    /// A file or folder the program needs does not exist; the message names the path.
    /// </summary>
    public sealed class PathNotFoundException : BaseException
    {
        public PathNotFoundException(string path, string trackingGuid, Component component, ErrorCode errorCode)
            : base("Path not found: " + path, trackingGuid, component, errorCode, ErrorCode2.None)
        {
        }
    }
}
