/*
 * Exception type for template evaluation failures, with the standard constructors; the private
 * SerializationInfo constructor lets the runtime rebuild a serialized instance, as the
 * Serializable attribute requires.
 */
using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    [Serializable]
    public sealed class TemplateEvaluatorException : Exception
    {
        public TemplateEvaluatorException()
        {
        }

        public TemplateEvaluatorException(string message)
            : base(message)
        {
        }

        public TemplateEvaluatorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        private TemplateEvaluatorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
