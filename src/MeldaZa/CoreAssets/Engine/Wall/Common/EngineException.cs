/*
 * Exception carrying an EngineExceptionCode alongside its message; either constructor sets the
 * code, and it is read-only afterwards.
 */
using System;

namespace MeldaZa.CoreAssets.Engine.Wall.Common
{
    [Serializable]
    public sealed class EngineException : Exception
    {
        public EngineException(EngineExceptionCode code, string message) : base(message)
        {
            Code = code;
        }
        public EngineException(EngineExceptionCode code, string message, Exception exception) : base(message, exception)
        {
            Code = code;
        }
        public EngineExceptionCode Code { get; }
    }
}
