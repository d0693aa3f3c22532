using System;

namespace MeldaZa.CoreAssets.Infrastructure.Extensions
{
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Type, message and stack trace of the exception and of its inner exceptions.
        /// </summary>
        public static string ExceptionToFullString(this Exception exception) => exception?.ToString() ?? string.Empty;
    }
}
