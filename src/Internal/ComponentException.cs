/*
 * Represents a failure raised by a component, carrying an error id, the component and an error
 * code. The shorter constructor supplies ErrorCode2.Logger as the sub-code, and both pass every
 * argument unchanged to BaseException.
 */
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Internal
{
    internal sealed class ComponentException : BaseException
    {
        public ComponentException(string message, string errorId, Component component, ErrorCode errorCode)
            : this(message, errorId, component, errorCode, ErrorCode2.Logger)
        {
        }

        public ComponentException(string message, string errorId, Component component, ErrorCode errorCode, ErrorCode2 subCode)
            : base(message, errorId, component, errorCode, subCode)
        {
        }
    }
}
