/*
 * Exception type for template engine failures, carrying a message and an optional inner exception
 * as System.Exception does.
 */
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine
{
    [global::System.Serializable]
    public sealed class TemplateEngineException : global::System.Exception
    {
        public TemplateEngineException()
        {
        }

        public TemplateEngineException(string message)
            : base(message)
        {
        }

        public TemplateEngineException(string message, global::System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor that goes with the Serializable attribute.
        /// </summary>
        private TemplateEngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
