namespace EngineSupport
{
    public enum EngineMessage
    {
        /// <summary>
        /// None is 0, so a default-initialised EngineMessage means no message.
        /// </summary>
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Fatal = 4,
    }
}
