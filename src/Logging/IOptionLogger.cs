/*
 * Three-level logger contract: info, warning and error, each taking a plain string.
 */
namespace Logging
{
    internal interface IOptionLogger
    {
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);
    }
}
