using System;
using System.Collections.Generic;
using System.Linq;

namespace Failures
{
    /// <summary>
    /// Turns exceptions into text for the console, the logs and the message boxes.
    /// </summary>
    public static class ExceptionFormatter
    {
        /// <summary>
        /// The exception followed by its inner exceptions, depth first; an aggregate lists each of
        /// its inner exceptions.
        /// </summary>
        public static IEnumerable<Exception> GetInnerExceptions(Exception exception)
        {
            if (exception == null)
                yield break;
            yield return exception;
            var inner = exception is AggregateException aggregate ? aggregate.InnerExceptions : (IEnumerable<Exception>)new[] { exception.InnerException };
            foreach (var child in inner.SelectMany(GetInnerExceptions))
                yield return child;
        }

        /// <summary>
        /// The messages of the exception and of its inner exceptions, one a line, without repeats.
        /// </summary>
        public static string GetFullMessage(Exception exception)
        {
            return string.Join(Environment.NewLine, GetInnerExceptions(exception).Select(e => e.Message).Distinct());
        }

        public static string GetFullExceptionMessage(Exception exception) => GetFullMessage(exception);

        public static string Format(Exception exception) => GetFullMessage(exception);

        public static string Message(Exception exception) => GetFullMessage(exception);

        public static string GetDescription(Exception exception) => GetFullMessage(exception);

        /// <summary>
        /// The message of the innermost exception, the one that says what went wrong.
        /// </summary>
        public static string GetShortDescription(Exception exception) => exception.GetBaseException().Message;

        /// <summary>
        /// The messages, types and stack traces, for logs and details panes.
        /// </summary>
        public static string GenerateFormattedString(Exception exception) => exception.ToString();
    }
}
