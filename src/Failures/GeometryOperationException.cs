using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Failures
{
    /// <summary>
    /// A geometry edit that cannot give a valid result; the edit is cancelled.
    /// </summary>
    public sealed class GeometryOperationException : BaseException
    {
        public GeometryOperationException(string message, Component component)
            : base(message, null, component, ErrorCode.Error, ErrorCode2.None)
        {
        }
    }
}
